// Stand-in for the Dialogue System: a trigger that opens one question, and the answer's sequence
// run as SequencerCommand components, after which the conversation ends.
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class ConversationTrigger : MonoBehaviour
    {
        public string question;
        public string[] answers;
        public string[] sequences;
        public Action onConversationEnd;
        internal static ConversationTrigger open;
        readonly List<SequencerCommand> running = new List<SequencerCommand>();
        bool ending;

        public void OnUse()
        {
            // This stub only prints the question and its numbered answers to the console, rather
            // than starting a conversation in a dialogue UI; the answer arrives later through
            // Choose.
            open = this;
            Console.WriteLine("question: " + question);
            for (int i = 0; i < answers.Length; i++) Console.WriteLine($"  {i + 1}. {answers[i]}");
        }

        /// <summary>The host chooses answer number (from 1) of the open question.</summary>
        public static void Choose(int number)
        {
            var trigger = open;
            if (trigger == null || number < 1 || number > trigger.answers.Length) return;
            open = null;
            foreach (var command in trigger.sequences[number - 1].Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = command.Trim().TrimEnd(')').Split('(');
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(typeof(SequencerCommand).FullName + parts[0]))
                    .First(t => t != null);
                var sequencerCommand = (SequencerCommand)trigger.gameObject.AddComponent(type);
                sequencerCommand.parameters = parts[1].Split(',').Select(p => p.Trim()).ToArray();
                trigger.running.Add(sequencerCommand);
            }
            trigger.ending = true;
        }

        void Update()
        {
            if (ending && running.All(c => c.stopped))
            {
                ending = false;
                running.Clear();
                onConversationEnd();
            }
        }
    }
}

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommand : MonoBehaviour
    {
        internal string[] parameters;
        internal bool stopped;

        public string GetParameter(int i) => parameters[i];

        public void Stop()
        {
            stopped = true;
            Destroy(this);
        }
    }
}
