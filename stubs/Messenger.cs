// Stand-in for the community Messenger script: listeners of a named event, called in turn by
// Broadcast with its value.
using System.Collections.Generic;

public delegate void Callback<T>(T arg1);

public static class Messenger<T>
{
    private static readonly Dictionary<string, Callback<T>> _listeners = new Dictionary<string, Callback<T>>();

    public static void AddListener(string eventType, Callback<T> handler)
    {
        _listeners.TryGetValue(eventType, out Callback<T> listeners);
        _listeners[eventType] = listeners + handler;
    }

    public static void Broadcast(string eventType, T arg1)
    {
        if (_listeners.TryGetValue(eventType, out Callback<T> listeners))
        {
            listeners(arg1);
        }
    }
}
