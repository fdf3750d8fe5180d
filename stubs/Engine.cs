// Stand-in for the Unity engine's player loop: the host calls Step for each frame of 0.02 s. It
// calls Awake, Start and Update by reflection as the engine does, runs coroutines, invokes, the 2D
// physics and delayed destroys, and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A field value that Instantiate copies instead of sharing.</summary>
    internal interface ICopied
    {
        object Copy();
    }

    public static class Engine
    {
        public const float frame_time = 0.02f;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float next;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<(Object target, float time)> _destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static int frame { get; private set; }

        /// <summary>Exceptions thrown by the scripts; like the engine, the frame goes on after each.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Empties the world and puts time, input, logs and settings back to their start.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            _destroys.Clear();
            errors.Clear();
            Debug.messages.Clear();
            Input.pressed.Clear();
            PlayerPrefs.DeleteAll();
            Physics2D.contacts.Clear();
            Time.timeScale = 1;
            Application.quit_requested = false;
            AudioListener.volume = 1;
            AudioListener.pause = false;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frame_time); i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Only Start and Update are called here, along with the trigger and collision messages
        /// from the physics step. Unlike Unity, no FixedUpdate or LateUpdate is ever called, and
        /// physics runs once a frame with the frame's scaled time rather than on a fixed step.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.deltaTime = frame_time * Time.timeScale;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour && behaviour.awoken && !behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            if (Time.deltaTime > 0)
            {
                Physics2D.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour && behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            RunCoroutines();
            RunInvokes();
            RunDestroys();
            Input.pressed.Clear();
        }

        private static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Calls a method of the script by name, public or not, if it has one.</summary>
        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo info = Method(target.GetType(), method, args.Length);
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        private static MethodInfo Method(Type type, string name, int count)
        {
            if (!_methods.TryGetValue((type, name), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
                }
                _methods[(type, name)] = info;
            }
            return info;
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        /// <summary>Wakes the scripts that have become active and ends the coroutines of those that no longer are.</summary>
        internal static void ActiveChanged(GameObject root, bool was)
        {
            bool now = root.activeInHierarchy;
            if (was == now || !root)
            {
                return;
            }
            foreach (GameObject o in root.Descendants().Where(o => o.active).ToList())
            {
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList())
                {
                    // Waking calls only Awake. Unlike Unity, OnEnable and OnDisable are never
                    // called here, whether an object becomes active or stops being active.
                    if (now && !behaviour.awoken && o.activeInHierarchy)
                    {
                        Awake(behaviour);
                    }
                    else if (!now)
                    {
                        StopCoroutines(behaviour, null);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine routine = new Coroutine { owner = owner, body = body, method = method };
            routines.Add(routine);
            Advance(routine);
            return routine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine routine in routines.Where(r => r.owner == owner && (method == null || r.method == method)).ToList())
            {
                routine.done = true;
                routines.Remove(routine);
            }
        }

        private static void Advance(Coroutine routine)
        {
            routine.frame = frame;
            try
            {
                if (!routine.body.MoveNext())
                {
                    routine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                errors.Add(e);
                Console.WriteLine(e);
                routine.done = true;
                return;
            }
            // Only WaitForSeconds delays the routine. Any other yielded value, including a nested
            // IEnumerator, a Coroutine or WaitForEndOfFrame, resumes it on the next frame; Unity
            // would instead run the nested routine and wait for it to end.
            routine.wait = routine.body.Current is WaitForSeconds wait ? wait.seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine routine in routines.ToList())
            {
                if (routine.done || !routine.owner || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                    continue;
                }
                if (routine.frame == frame)
                {
                    continue;
                }
                if (routine.wait > 0)
                {
                    routine.wait -= Time.deltaTime;
                    if (routine.wait > 1e-4f)
                    {
                        continue;
                    }
                }
                Advance(routine);
            }
            routines.RemoveAll(r => r.done);
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.ToList())
            {
                if (!invocation.owner)
                {
                    invokes.Remove(invocation);
                    continue;
                }
                invocation.next -= Time.deltaTime;
                while (invocation.next <= 1e-4f && invokes.Contains(invocation))
                {
                    Call(invocation.owner, invocation.method);
                    if (invocation.rate <= 0)
                    {
                        invokes.Remove(invocation);
                    }
                    invocation.next += invocation.rate;
                }
            }
        }

        internal static void Destroy(Object obj, float time)
        {
            if (obj)
            {
                _destroys.Add((obj, time));
            }
        }

        /// <summary>
        /// Destroying only marks the objects and drops them from the world. Unlike Unity, OnDestroy
        /// and OnDisable are not called.
        /// </summary>
        private static void RunDestroys()
        {
            for (int i = 0; i < _destroys.Count; i++)
            {
                _destroys[i] = (_destroys[i].target, _destroys[i].time - Time.deltaTime);
            }
            foreach ((Object target, float time) in _destroys.Where(d => d.time <= 1e-4f).ToList())
            {
                _destroys.Remove((target, time));
                if (target is GameObject o && o)
                {
                    foreach (GameObject d in o.Descendants().ToList())
                    {
                        d.destroyed = true;
                        d.components.ForEach(c => c.destroyed = true);
                        objects.Remove(d);
                    }
                    o.transform.parent = null;
                }
                else if (target is Component c && c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        /// <summary>
        /// Copies the object, its children and their components with their field values; references
        /// to objects inside the copy point at their copies. Scripts of an active copy wake at once.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                if (pair.Key is Behaviour behaviour)
                {
                    ((Behaviour)pair.Value).enabled = behaviour.enabled;
                }
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field not marked NonSerialized is copied, including private
                    // fields without SerializeField. Unity's Instantiate copies only serialized
                    // fields.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0))
                    {
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in copy.Descendants().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                {
                    Awake(behaviour);
                }
            }
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                copy.transform.parent = parent;
            }
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case ICopied copied:
                    return copied.Copy();
                // Only generic lists get their own copy. An array stays shared with the original,
                // whereas Unity's Instantiate gives the copy its own array.
                case IList list when value.GetType().IsGenericType:
                    IList made = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        made.Add(CopyValue(item, map));
                    }
                    return made;
                default:
                    return value;
            }
        }
    }
}
