/*
 * Quits the application when the system player presses the Rewired Quit button, checked every
 * frame.
 */
using Rewired;
using UnityEngine;

public class Quit : MonoBehaviour
{
    private Player player;

    private void Awake()
    {
        player = ReInput.players.SystemPlayer;
    }

    private void Update()
    {
        if (player.GetButtonDown("Quit"))
            Application.Quit();
    }
}
