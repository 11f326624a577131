/*
 * Moves a bird's head rigidbody toward a point set by the bird's position, a fixed offset and the
 * neck input, and eats bugs the head touches.
 */
using UnityEngine;
using Rewired;
using com.ootii.Messages;

public class BirdHeadController : MonoBehaviour {
    public Rigidbody rb;
    public BirdController bird;
    public Vector3 headOffset;

    void Awake()
    {
    }

    void FixedUpdate()
    {
        // Target x shifts by up to 0.25 with neck x. The y lift is clamped between 0 and 0.25, so
        // the head never drops below its offset. Each physics step moves the head at most 0.025
        // units.
        rb.MovePosition(Vector3.MoveTowards(rb.position, new Vector3(bird.transform.position.x + 0.25f * bird.neckOutput.x + headOffset.x, bird.transform.position.y + Mathf.Clamp(0.25f * bird.neckOutput.y, 0f, 1f) + headOffset.y, bird.transform.position.z + headOffset.z), 0.025f));
    }

    private void OnTriggerEnter(Collider other){
        if (other.gameObject.CompareTag("Bug")) {
            MessageDispatcher.SendMessage("EatSFX", 0);
            MessageDispatcher.SendMessage(this, "HungerMeterIncrease", bird.ID, 0);
            // The parent is destroyed because the bug's trigger sits on a child object.
            Destroy(other.transform.parent.gameObject);
        }
    }
}
