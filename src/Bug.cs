/*
 * Moves a bug toward negative z at a steady speed and removes it when it reaches the Recycle
 * layer.
 */
using UnityEngine;

public class Bug : MonoBehaviour {
    private Rigidbody rb;

	void Awake () {
        rb = GetComponent<Rigidbody>();
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Recycle")) {
            Destroy(transform.parent.gameObject);
        }
    }

    void FixedUpdate () {
        // Velocity is set again each physics step, so the bug always moves at 1 unit per second
        // along -z.
        rb.velocity = Vector3.back;
	}
}
