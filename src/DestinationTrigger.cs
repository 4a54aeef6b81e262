using UnityEngine;

/// <summary>
/// Sits on the passenger and on each destination; when the vehicle tagged Player enters, the
/// passenger's trigger raises pick and the destination's raises Comp. GameController reads and
/// clears the flags, and raises Fail itself.
/// </summary>
public class DestinationTrigger : MonoBehaviour
{
    public static bool Comp, Fail, pick;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            if (gameObject.tag == "Passenger")
            {
                pick = true;
            }
            else if (gameObject.tag == "Destination")
            {
                Comp = true;
            }
        }
    }
}
