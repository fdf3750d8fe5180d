// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, time, input, logs
// and saved settings, with the members that the game's scripts call. Engine.cs runs their frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent here adds no required component, while Unity adds
        /// the required one along with the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>A destroyed object is false, and equal to null, as in the engine.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool a_alive = a, b_alive = b;
            return a_alive && b_alive ? ReferenceEquals(a, b) : a_alive == b_alive;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a GameObject with its children and components, as a new root object.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Copy((GameObject)(Object)original);

        /// <summary>The components of that type on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(o => o && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>Removes the object at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Searches this object and all its children, active or not.</summary>
        public T GetComponentInChildren<T>() => Descendants().SelectMany(o => o.components.OfType<T>()).FirstOrDefault();

        /// <summary>The components of that type on this object and its active children.</summary>
        public T[] GetComponentsInChildren<T>() => Descendants().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Engine.Awake(behaviour);
            }
            return component;
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        internal IEnumerable<GameObject> Descendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject o in child.gameObject.Descendants())
                {
                    yield return o;
                }
            }
        }

        private static IEnumerable<GameObject> Active() => Engine.objects.Where(o => o && o.activeInHierarchy);

        /// <summary>
        /// Matches the whole name only; Unity reads a name that contains a slash as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Active().FirstOrDefault(o => o.name == name);
        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws for a tag not
        /// defined in its tag list.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Active().FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal string method;
        internal float wait;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine to its first yield now; it ends when this object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);

        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = time, rate = repeatRate });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class Transform : Component
    {
        private Vector3 _position;
        private Quaternion _rotation = Quaternion.identity;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        /// <summary>The world position; children move with it.</summary>
        public Vector3 position
        {
            get => _position;
            set => Move(value - _position);
        }

        private void Move(Vector3 delta)
        {
            _position += delta;
            foreach (Transform child in children)
            {
                child.Move(delta);
            }
        }

        public Quaternion rotation
        {
            get => _rotation;
            // Sets this rotation only, so children keep their own rotation and position; in Unity
            // turning a parent also turns and moves its children.
            set => _rotation = value;
        }

        public Quaternion localRotation
        {
            get => _parent is null ? _rotation : Quaternion.Inverse(_parent._rotation) * _rotation;
            set => _rotation = _parent is null ? value : _parent._rotation * value;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                bool was = gameObject.activeInHierarchy;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                Engine.ActiveChanged(gameObject, was);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? _rotation * translation : translation;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Read-only here and tied to the engine's frame time, while Unity lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime => Engine.frame_time;
    }

    public enum KeyCode { A, D, G, I, M, N, P, Q, R, T, Y, Escape }

    /// <summary>Keys are pressed by the host; each counts as pressed and released for one frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static void Press(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        /// <summary>
        /// True in the same frame as GetKeyDown, whereas in Unity key-up comes on the frame the key
        /// is released, after the down frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => pressed.Contains(key);
    }

    public static class Debug
    {
        /// <summary>Every message logged since the engine was reset.</summary>
        public static readonly List<string> messages = new List<string>();

        public static void Log(object message)
        {
            messages.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool quit_requested { get; internal set; }

        /// <summary>
        /// Only raises the flag for the host to see; a built Unity player closes the application
        /// itself.
        /// </summary>
        public static void Quit() => quit_requested = true;
    }

    /// <summary>Settings kept for the run.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so values are lost when the process ends; Unity writes them to
        /// disk.
        /// </summary>
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => _ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => _ints[key] = value;
        public static void DeleteAll() => _ints.Clear();
    }
}
