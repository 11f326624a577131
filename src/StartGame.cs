/*
 * On the system player's first Start press, fades the overlay to black, then sends GameStart,
 * hides the title screen, clears the overlay and fades the HUD in.
 */
using com.ootii.Messages;
using Rewired;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartGame : MonoBehaviour
{
    private Player player;

    public Image overlay;
    public CanvasGroup HUD;
    public CanvasGroup titleScreen;
    
    private bool hasStarted;

    private void Awake()
    {
        player = ReInput.players.SystemPlayer;
    }

    private void Update()
    {
        if (player.GetButtonDown("Start") && !hasStarted)
        {
            hasStarted = true;
            
            overlay.DOColor(Color.black, 1f)
                .OnComplete(LoadGame);
        }
    }

    private void LoadGame()
    {
        MessageDispatcher.SendMessage("GameStart", 0f);
        
        titleScreen.alpha = 0;

        overlay.DOColor(new Color(0, 0, 0, 0), 2f);

        // SetUpdate(true) runs the HUD fade on unscaled time, so Time.timeScale does not affect
        // it.
        DOTween.To(() => HUD.alpha, x => HUD.alpha = x, 1, 0.5f).SetUpdate(true);
    }
}
