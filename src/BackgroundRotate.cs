/*
 * Spins this object one full turn about its local z axis over 180 seconds once the game starts,
 * and keeps turning by answering its own restart message.
 */
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundRotate : MonoBehaviour
{
    public Image overlay;

    private Vector3 target = new Vector3(0,0,360);
    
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

    void OnGameStart(IMessage rMessage)
    {    
        // LocalAxisAdd adds 360 degrees to the current angle rather than rotating to a fixed
        // angle, and when the turn ends RestartGame sends GameRestart, whose handler starts the
        // next turn.
        transform.DORotate(target, 180, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .OnComplete(RestartGame);
    }
    
    void OnGameRestart(IMessage rMessage)
    {     
        transform.DORotate(target, 180, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear)
            .OnComplete(RestartGame);
    }

    void RestartGame()
    {
        MessageDispatcher.SendMessage("GameRestart", 0f);
    }
}
