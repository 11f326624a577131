using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

/// <summary>
/// Keeps the time of day, which starts at dawn on GameStart or GameRestart and moves on in step
/// with Ambiance's snapshots.
/// </summary>
public class DayManager : MonoBehaviour
{
    public enum TimeOfDay
    {
        Dawn,
        Day,
        Dusk,
        Night
    }

    public TimeOfDay timeOfDay;

    private float intervalLength = 45.0f;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("GameStart", OnGameStart);
        MessageDispatcher.AddListener("GameRestart", OnGameStart);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("GameStart", OnGameStart);
        MessageDispatcher.RemoveListener("GameRestart", OnGameStart);
    }

    private void OnGameStart(IMessage rMessage)
    {
        timeOfDay = TimeOfDay.Dawn;

        Sequence timeSequence = DOTween.Sequence();

        for (TimeOfDay next = TimeOfDay.Day; next <= TimeOfDay.Night; next++)
        {
            TimeOfDay phase = next;
            timeSequence.AppendInterval(intervalLength);
            timeSequence.AppendCallback(() => timeOfDay = phase);
        }
    }
}
