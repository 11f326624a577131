/*
 * Plays the answer sounds and the eating sound in reply to message events. The eat sound
 * alternates between two sources so bites close together can overlap.
 */
using UnityEngine;
using com.ootii.Messages;

public class GameSFX : MonoBehaviour
{
    public AudioSource correct;
    public AudioSource neutral;
    public AudioSource wrong;
    public AudioSource eat;
    public AudioSource eat2;

    void OnEnable()
    {
        MessageDispatcher.AddListener("CorrectSFX", OnCorrectSFX);
        MessageDispatcher.AddListener("WrongSFX", OnWrongSFX);
        MessageDispatcher.AddListener("NeutralSFX", OnNeutralSFX);
        MessageDispatcher.AddListener("EatSFX", OnEatSFX);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("CorrectSFX", OnCorrectSFX);
        MessageDispatcher.RemoveListener("NeutralSFX", OnNeutralSFX);
        MessageDispatcher.RemoveListener("WrongSFX", OnWrongSFX);
        MessageDispatcher.RemoveListener("EatSFX", OnEatSFX);
    }

    void OnCorrectSFX(IMessage rMessage)
    {
        correct.Play();
    }

    void OnNeutralSFX(IMessage rMessage)
    {
        neutral.Play();
    }

    void OnWrongSFX(IMessage rMessage)
    {
        wrong.Play();
    }

    void OnEatSFX(IMessage rMessage)
    {
        // If a bite arrives while the first eat sound is still playing, the second source plays it
        // instead of cutting the first off. A third quick bite restarts eat2.
        if (eat.isPlaying) {
            eat2.Play();
        }
        else {
            eat.Play();
        }
    }
}
