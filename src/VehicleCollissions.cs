/*
 * Flags each collision of a Player-tagged object on GameController, whose next Update lowers the
 * damage slider once, however many hits arrived.
 */
using UnityEngine;

public class VehicleCollissions : MonoBehaviour {
    void OnCollisionEnter(Collision col)
    {
        if (gameObject.tag == "Player")
        {
            print("Coll enter");
            GameController._instance.Carhit = true;
        }
    }
    void OnCollisionExit(Collision col)
    {
        if (gameObject.tag == "Player")
        {
            print("Coll exit");
        }
    }
}
