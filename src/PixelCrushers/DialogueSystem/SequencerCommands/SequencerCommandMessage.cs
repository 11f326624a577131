/*
 * Lets dialogue sequences raise game events. Start uses its first parameter as the message name,
 * sends it, and calls Stop in the same frame, so the command ends right away.
 */
using UnityEngine;
using com.ootii.Messages;

namespace PixelCrushers.DialogueSystem.SequencerCommands {
    /// <summary>
	/// Sends a Message Dispatcher message.
	/// </summary>

    public class SequencerCommandMessage : SequencerCommand
    {
        public void Start()
        {
            var message = GetParameter(0);
            MessageDispatcher.SendMessage(message, 0);
            Stop();
        }
    }
}
