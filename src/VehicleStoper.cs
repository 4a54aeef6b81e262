/*
 * Makes any Car-tagged vehicle kinematic while its collider is inside this trigger and releases it
 * on exit.
 */
using UnityEngine;

public class VehicleStoper : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Car")
        {
            // The Car-tagged collider must be a child of the object that holds the Rigidbody.
            col.gameObject.transform.parent.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Car")
        {
            col.gameObject.transform.parent.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
