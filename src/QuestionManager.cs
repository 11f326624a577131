/*
 * After GameStart, starts a conversation every 45 seconds of game time. Each time, it eases
 * timeScale to 0 and fades out the HUD, then disables both players' controls once time has
 * stopped. ResumeTime reverses these steps and turns controls back on only after timeScale returns
 * to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using com.ootii.Messages;
using PixelCrushers.DialogueSystem;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class QuestionManager : MonoBehaviour
{
    private ConversationTrigger convo;
    private Player playerA;
    private Player playerB;
    public CanvasGroup HUD;

    private void Awake()
    {
        convo = GetComponent<ConversationTrigger>();
        playerA = ReInput.players.GetPlayer(0);
        playerB = ReInput.players.GetPlayer(1);
    }

    void OnEnable()
    {
        MessageDispatcher.AddListener("GameStart", OnGameStart);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("GameStart", OnGameStart);
    }

    void OnGameStart(IMessage rMessage)
    {
        StartCoroutine(AskQuestion());
    }

    IEnumerator AskQuestion()
    {
        // WaitForSeconds uses scaled time, so the countdown pauses while timeScale is 0 and the
        // next question waits until time resumes.
        yield return new WaitForSeconds(45f);
        convo.OnUse();
        // SetUpdate(true) runs the tween on unscaled time, which it needs because the tween itself
        // is driving timeScale to zero.
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0f, 1f).SetUpdate(true).SetEase(Ease.InExpo).OnComplete(DisableControls);
        DOTween.To(() => HUD.alpha, x => HUD.alpha = x, 0f, 0.5f).SetUpdate(true).SetEase(Ease.InQuart);
        // Each run starts the next wait as a new coroutine, which gives a repeating question
        // cycle.
        StartCoroutine(AskQuestion());
    }

    /// <summary>
    /// Public so that something outside this class can end the pause. Controls are enabled only
    /// when the timeScale tween completes.
    /// </summary>
    public void ResumeTime()
    {
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1f, 1f).SetUpdate(true).SetEase(Ease.OutExpo).OnComplete(EnableControls);
        DOTween.To(() => HUD.alpha, x => HUD.alpha = x, 1f, 0.5f).SetUpdate(true).SetEase(Ease.OutQuart);
    }

    void DisableControls() 
    {
        // Turns off controller maps in category 0 for both players.
        playerA.controllers.maps.SetMapsEnabled(false, 0);
        playerB.controllers.maps.SetMapsEnabled(false, 0);
    }

    void EnableControls() 
    {
        playerA.controllers.maps.SetMapsEnabled(true, 0);
        playerB.controllers.maps.SetMapsEnabled(true, 0);
    }
}
