/*
 * A static, type-keyed publish/subscribe bus shared by the whole app: listeners register per
 * message class, and Send calls them in registration order. Message is also the base of every
 * message class, with helpers for messages with no payload and for messages carrying one bool.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace CoreFramework
{
    /// <summary>Base of every app message, and the bus that delivers a message to the listeners of its type.</summary>
    public class Message
    {
        /// <summary>
        /// Keyed by exact type; Send looks up the message's runtime type, so a listener of a base
        /// class does not receive subclass messages.
        /// </summary>
        static readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        public static void AddListener<T>(Action<T> handler) where T : Message
        {
            if (!listeners.TryGetValue(typeof(T), out List<Delegate> list)) listeners[typeof(T)] = list = new List<Delegate>();
            // Adding the same handler twice makes it run twice per Send, and each RemoveListener
            // removes one copy.
            list.Add(handler);
        }

        public static void RemoveListener<T>(Action<T> handler) where T : Message
        {
            if (listeners.TryGetValue(typeof(T), out List<Delegate> list)) list.Remove(handler);
        }

        public static void Send<T>(T msg) where T : Message
        {
            if (!listeners.TryGetValue(msg.GetType(), out List<Delegate> list)) return;
            // A copy is iterated so handlers may add or remove listeners; those removed during
            // this send are skipped, and those added are first called on the next send.
            foreach (Delegate d in list.ToArray())
            {
                if (!list.Contains(d)) continue;
                // The handler's own exception is rethrown with its original stack and stops
                // delivery to the remaining listeners.
                try { d.DynamicInvoke(msg); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        public static void RemoveAllListeners() { listeners.Clear(); }
    }

    /// <summary>A message without payload.</summary>
    public class Simple_Msg : Message
    {
        public static void Send<T>() where T : Simple_Msg, new()
        {
            Send(new T());
        }
    }

    /// <summary>A message carrying one bool.</summary>
    public class Bool_Base_Msg : Message
    {
        public bool _b;

        public static void Send<T>(bool b) where T : Bool_Base_Msg, new()
        {
            Send(new T { _b = b });
        }
    }
}
