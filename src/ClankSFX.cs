/*
 * Plays a random collision sound when a message arrives, one handler each for clanks, boots and
 * lilies. Every sound gets a random pitch from 0.8 to 1.2, so repeated hits sound different.
 */
using UnityEngine;
using com.ootii.Messages;

public class ClankSFX : MonoBehaviour
{
    public AudioSource[] clanks;
    public AudioSource[] boots;
    public AudioSource[] lilys;

    void OnEnable()
    {
        MessageDispatcher.AddListener("PlayClankSFX", OnPlayClankSFX);
        MessageDispatcher.AddListener("PlayBootSFX", OnPlayBootSFX);
        MessageDispatcher.AddListener("PlayLilySFX", OnPlayLilySFX);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("PlayClankSFX", OnPlayClankSFX);
        MessageDispatcher.RemoveListener("PlayBootSFX", OnPlayBootSFX);
        MessageDispatcher.RemoveListener("PlayLilySFX", OnPlayLilySFX);
    }

    void OnPlayClankSFX(IMessage rMessage)
    {
        // The index is 0 to 3 because the upper bound is excluded, so clanks needs four sources.
        // boots and lilys use 0 to 2 and need three each.
        int randomIndex = UnityEngine.Random.Range(0, 4);
        clanks[randomIndex].pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        clanks[randomIndex].Play();
    }

    void OnPlayBootSFX(IMessage rMessage)
    {
        int randomIndex = UnityEngine.Random.Range(0, 3);
        boots[randomIndex].pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        boots[randomIndex].Play();
    }

    void OnPlayLilySFX(IMessage rMessage)
    {
        int randomIndex = UnityEngine.Random.Range(0, 3);
        lilys[randomIndex].pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        lilys[randomIndex].Play();
    }
}
