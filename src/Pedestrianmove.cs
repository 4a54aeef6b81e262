using UnityEngine;

/// <summary>
/// While enabled, walks the passenger toward the vehicle tagged Player, facing it.
/// </summary>
public class Pedestrianmove : MonoBehaviour
{
    public float speed = 1.5f;

    void Update()
    {
        Transform target = GameObject.FindGameObjectWithTag("Player").transform;
        transform.LookAt(target);
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }
}
