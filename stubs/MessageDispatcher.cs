// Stand-in for ootii's Message Dispatcher: listeners by message name, sent at once or after a delay
// in seconds that the frame loop counts down.
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; }
        object Sender { get; }
        object Data { get; }
    }

    public static class MessageDispatcher
    {
        class Message : IMessage
        {
            public string Type { get; set; }
            public object Sender { get; set; }
            public object Data { get; set; }
            public float At;
        }

        static readonly Dictionary<string, MessageHandler> handlers = new Dictionary<string, MessageHandler>();
        static readonly List<Message> delayed = new List<Message>();

        public static void AddListener(string rMessageType, MessageHandler rHandler)
        {
            handlers.TryGetValue(rMessageType, out var handler);
            handlers[rMessageType] = handler + rHandler;
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler)
        {
            if (handlers.TryGetValue(rMessageType, out var handler)) handlers[rMessageType] = handler - rHandler;
        }

        public static void SendMessage(string rType, float rDelay = 0f) => SendMessage(null, rType, null, rDelay);

        public static void SendMessage(object rSender, string rType, object rData, float rDelay)
        {
            var message = new Message { Sender = rSender, Type = rType, Data = rData, At = Time.unscaledTime + rDelay };
            if (rDelay > 0f) delayed.Add(message);
            else Dispatch(message);
        }

        static void Dispatch(Message message)
        {
            if (handlers.TryGetValue(message.Type, out var handler)) handler?.Invoke(message);
        }

        internal static void Update()
        {
            foreach (var message in delayed.ToArray())
            {
                if (Time.unscaledTime < message.At - 1e-4f) continue;
                delayed.Remove(message);
                Dispatch(message);
            }
        }

        internal static void Reset()
        {
            handlers.Clear();
            delayed.Clear();
        }
    }
}
