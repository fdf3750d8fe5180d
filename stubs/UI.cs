// Stand-in for the Unity engine's UI, events and scene namespaces (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.SceneManagement): holders of what the scripts set, with no
// rendering; a button's onClick runs its listeners when the host clicks it.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts open this namespace but call nothing in it.</summary>
    public static class SceneManager
    {
    }
}
