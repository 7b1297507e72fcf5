/*
 * On wake, launches the item with a random horizontal velocity within plus or minus multiplier and
 * an upward speed of yValue. It marks the item collectable 0.75 seconds later.
 */
using UnityEngine;

public class ResourcePhysicsMovement : MonoBehaviour {

    public float multiplier;
    public float yValue;
    [HideInInspector]
    public Rigidbody body;
    [HideInInspector]
    public bool canCollect;

    void Awake()
    {
        body = GetComponent<Rigidbody>();

        Vector3 direction = Vector3.one;

        direction.x *= Random.Range(-multiplier, multiplier);
        direction.z *= Random.Range(-multiplier, multiplier);
        direction.y = yValue;

        body.velocity = direction;

        Invoke("DisableGravity", 0.75f);
    }

    void DisableGravity()
    {
        canCollect = true;
    }
}
