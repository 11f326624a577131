/*
 * Plays a crow chirp and a sparrow chirp, both delayed by one second with a random pitch, whenever
 * a BirdsChirpSFX message arrives.
 */
using UnityEngine;
using com.ootii.Messages;

public class ChirpSFX : MonoBehaviour
{
    public AudioSource[] crow;
    public AudioSource[] sparrow;

    void OnEnable()
    {
        MessageDispatcher.AddListener("BirdsChirpSFX", OnBirdsChirpSFX);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("BirdsChirpSFX", OnBirdsChirpSFX);
    }

    void OnBirdsChirpSFX(IMessage rMessage)
    {
        // Range with integers leaves out the upper bound, so this gives 0 or 1. Both arrays need
        // at least two sources and share the same index.
        int randomIndex = UnityEngine.Random.Range(0, 2);
        crow[randomIndex].pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        crow[randomIndex].PlayDelayed(1f);
        sparrow[randomIndex].pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        sparrow[randomIndex].PlayDelayed(1f);
    }
}
