/*
 * Drives the ambient audio mix through a dawn, day, dusk and night cycle by moving between four
 * AudioMixer snapshots. Start snaps the mix to dawn at once. A GameStart or GameRestart message
 * builds a DOTween sequence that waits, then starts a crossfade to the next period, four times
 * over, and ends back at dawn. The sequence has no loops set, so each message runs exactly one
 * cycle. Listeners are added in OnEnable and removed in OnDisable, so only an enabled object
 * reacts.
 */
using UnityEngine;
using UnityEngine.Audio;
using com.ootii.Messages;
using DG.Tweening;

public class Ambiance : MonoBehaviour
{
    public AudioMixerSnapshot snapshotDawn;
    public AudioMixerSnapshot snapshotDay;
    public AudioMixerSnapshot snapshotDusk;
    public AudioMixerSnapshot snapshotNight;

    /// <summary>
    /// Seconds between crossfade starts: day begins at 45 s, dusk at 90 s, night at 135 s and dawn
    /// again at 180 s after the message.
    /// </summary>
    private float intervalLength = 45.0f;
    /// <summary>
    /// Each crossfade lasts 10 s and runs during the first part of the next 45 s wait.
    /// </summary>
    private float transitionLength = 10.0f;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("GameStart", OnGameStart);
        MessageDispatcher.AddListener("GameRestart", OnGameRestart);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("GameStart", OnGameStart);
        MessageDispatcher.RemoveListener("GameRestart", OnGameRestart);
    }

    private void Start()
    {
        DawnAudioPlay();
    }

    private void OnGameStart(IMessage rMessage)
    {
        Sequence timeSequence = DOTween.Sequence();

        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDawnToDay);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDayToDusk);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDuskToNight);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionNightToDawn);
    }

    private void OnGameRestart(IMessage rMessage)
    {
        Sequence timeSequence = DOTween.Sequence();

        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDawnToDay);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDayToDusk);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionDuskToNight);
        timeSequence.AppendInterval(intervalLength);
        timeSequence.AppendCallback(TransitionNightToDawn);
    }

    private void DawnAudioPlay()
    {
        // A zero transition time applies the dawn snapshot immediately instead of fading to it.
        snapshotDawn.TransitionTo(0f);
    }

    private void TransitionDawnToDay()
    {
        snapshotDay.TransitionTo(transitionLength);
    }

    private void TransitionDayToDusk()
    {
        snapshotDusk.TransitionTo(transitionLength);
    }

    private void TransitionDuskToNight()
    {
        snapshotNight.TransitionTo(transitionLength);
    }

    private void TransitionNightToDawn()
    {
        snapshotDawn.TransitionTo(transitionLength);
    }
}
