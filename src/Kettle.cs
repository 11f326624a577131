/*
 * Moves the kettle with the sum of both birds' moveOutput, so only the captain's input pushes it.
 * The kettle bobs up and down and tilts with its sideways speed. Hitting an obstacle plays a sound
 * chosen by the obstacle's tag.
 */
using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

public class Kettle : MonoBehaviour {
    public BirdController BirdA;
    public BirdController BirdB;
    public float speed;
    private Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Start() {
        // A relative yoyo tween with no loop limit bobs the kettle 0.025 units down and back,
        // taking 1 s each way.
        transform.DOMoveY(-0.025f, 1f).SetRelative(true).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    void FixedUpdate()
    {
        rb.AddForce(BirdA.moveOutput + BirdB.moveOutput);
        // Roll follows sideways speed; for example x velocity 2 aims for a 30-degree roll. The
        // deltaTime * 10 Lerp factor eases toward it instead of snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(15f, 180f, 15f * rb.velocity.x), Time.deltaTime * 10f);
    }

    private void OnCollisionEnter(Collision collision) {
        // Sounds only play for objects on the Obstacle layer. Each tag then picks its own sound
        // message.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Obstacle")) {
            if (collision.gameObject.CompareTag("Clank")) {
                MessageDispatcher.SendMessage("PlayClankSFX", 0);
            }

            if (collision.gameObject.CompareTag("Boot")) {
                MessageDispatcher.SendMessage("PlayBootSFX", 0);
            }

            if (collision.gameObject.CompareTag("Lily")) {
                MessageDispatcher.SendMessage("PlayLilySFX", 0);
            }
        }
    }
}
