// Stand-in for Prime31's MessageKit: observers registered per message id, called on post.
using System;
using System.Collections.Generic;

namespace Prime31.MessageKit
{
    public static class MessageKit<T>
    {
        static readonly Dictionary<int, List<Action<T>>> observers = new();

        public static void addObserver(int messageType, Action<T> handler)
        {
            if (!observers.TryGetValue(messageType, out var list)) observers[messageType] = list = new List<Action<T>>();
            list.Add(handler);
        }

        public static void removeObserver(int messageType, Action<T> handler)
        {
            if (observers.TryGetValue(messageType, out var list)) list.Remove(handler);
        }

        public static void post(int messageType, T param)
        {
            if (observers.TryGetValue(messageType, out var list))
                foreach (Action<T> handler in list.ToArray()) handler(param);
        }
    }

    public static class MessageKit<T, U>
    {
        static readonly Dictionary<int, List<Action<T, U>>> observers = new();

        public static void addObserver(int messageType, Action<T, U> handler)
        {
            if (!observers.TryGetValue(messageType, out var list)) observers[messageType] = list = new List<Action<T, U>>();
            list.Add(handler);
        }

        public static void removeObserver(int messageType, Action<T, U> handler)
        {
            if (observers.TryGetValue(messageType, out var list)) list.Remove(handler);
        }

        public static void post(int messageType, T firstParam, U secondParam)
        {
            if (observers.TryGetValue(messageType, out var list))
                foreach (Action<T, U> handler in list.ToArray()) handler(firstParam, secondParam);
        }
    }
}
