// Stand-in for Rewired's input devices: players 0 and 1 and the system player, whose buttons and
// sticks the host presses and holds by action name.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerManager players { get; internal set; } = new PlayerManager();
    }

    public class PlayerManager
    {
        readonly Player[] players = { new Player(), new Player() };
        public Player SystemPlayer { get; } = new Player();
        public Player GetPlayer(int playerId) => players[playerId];
    }

    public class Player
    {
        readonly Dictionary<string, int> downFrames = new Dictionary<string, int>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public readonly ControllerHelper controllers = new ControllerHelper();

        public class ControllerHelper
        {
            public readonly MapHelper maps = new MapHelper();
        }

        /// <summary>Every map of the stand-in is in category 0.</summary>
        public class MapHelper
        {
            internal bool enabled = true;

            public void SetMapsEnabled(bool state, int categoryId)
            {
                if (categoryId == 0) enabled = state;
            }
        }

        /// <summary>The host presses a button; GetButtonDown sees it in the next frame only.</summary>
        public void Press(string actionName) => downFrames[actionName] = Time.frameCount + 1;

        /// <summary>The host holds a stick axis until it sets it again.</summary>
        public void SetAxis(string actionName, float value) => axes[actionName] = value;

        public bool GetButtonDown(string actionName) =>
            controllers.maps.enabled && downFrames.TryGetValue(actionName, out var frame) && frame == Time.frameCount;

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName) =>
            controllers.maps.enabled ? new Vector2(Axis(xAxisActionName), Axis(yAxisActionName)) : Vector2.zero;

        float Axis(string actionName) => axes.TryGetValue(actionName, out var value) ? value : 0f;
    }
}
