/*
 * When an obstacle reaches the Recycle layer, it asks for a new obstacle and destroys its parent
 * object.
 */
using UnityEngine;
using com.ootii.Messages;

public class Obstacle : MonoBehaviour {
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Recycle")) {
            MessageDispatcher.SendMessage("GenerateObstacle", 0);
            Destroy(transform.parent.gameObject);
        }
    }


}
