// The host driver for the engine stand-in: its own API, not an engine one. It keeps the world of
// objects, builds the scenes the host registers, runs fixed frames (start, fixed update, physics
// step, update, invokes, coroutines, animation, GUI, then destroys and scene loads) and delivers
// the player's input: clicks, pointer moves, contacts, focus, pause and GUI typing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Stubs
{
    public static class Host
    {
        public const float Step = 0.02f;

        public static readonly List<string> Logs = new List<string>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Tuple<int, Action>> scenes = new Dictionary<string, Tuple<int, Action>>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static List<Action> later = new List<Action>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static int loading, frame;

        internal static double time;
        internal static Scene activeScene;
        internal static string pendingScene, guiLabel;
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        #region Driver

        /// <summary>
        /// Empties the world and every stand-in's state, and points the saved data at a folder.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            objects.Clear();
            toDestroy.Clear();
            scenes.Clear();
            later.Clear();
            invocations.Clear();
            Logs.Clear();
            typed.Clear();
            pressed.Clear();
            loading = frame = 0;
            time = 0;
            activeScene = new Scene();
            pendingScene = guiLabel = null;
            // Random is seeded with 1, so every run gives the same sequence, unlike Unity, which
            // seeds it differently on each launch.
            UnityEngine.Random.generator = new System.Random(1);
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            Facebook.Unity.Graph.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = Tuple.Create(buildIndex, build);
        }

        /// <summary>
        /// Drops every object not kept by DontDestroyOnLoad, then builds the scene; its objects get
        /// Awake and OnEnable once all of them are in place, as a scene file would give them.
        /// </summary>
        public static void LoadScene(string name)
        {
            Live().Where(g => g.transform.parent == null && !g.keep).ToList().ForEach(DestroyNow);
            activeScene = new Scene { name = name, buildIndex = scenes[name].Item1 };
            int first = objects.Count;
            loading++;
            scenes[name].Item2();
            loading--;
            objects.Skip(first).Where(g => g.transform.parent == null && g.InWorld && g.activeSelf).ToList().ForEach(g => Activate(g));
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            time += Step;
            var due = later;
            later = new List<Action>();
            due.ForEach(Guard);
            foreach (var b in Behaviours().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per frame because each frame is one fixed Step; Unity
            // can run it zero or several times per rendered frame.
            Behaviours().ToList().ForEach(b => Send(b, "FixedUpdate"));
            // The physics step only moves each Rigidbody by velocity times Step. There is no
            // gravity, drag or contact detection, so contacts come only from Trigger and Collide.
            // Unity's physics applies gravity by default and finds contacts itself.
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList()
                .ForEach(r => r.transform.position = r.transform.position + r.velocity * Step);
            Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
            RunInvocations();
            foreach (var b in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                b.coroutines.ToList().Where(c => !c.done && Ready(c)).ToList().ForEach(Resume);
                b.coroutines.RemoveAll(c => c.done);
            }
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).ToList().ForEach(a => a.Advance());
            Behaviours().ToList().ForEach(b => Send(b, "OnGUI"));
            toDestroy.ToList().ForEach(DestroyNow);
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// Runs an action at the start of the next frame (the stand-ins' answers arrive this way).
        /// </summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>
        /// The objects of the world by name, active or not.
        /// </summary>
        public static IEnumerable<GameObject> Objects(string name) { return Live().Where(g => g.name == name).ToList(); }
        public static GameObject Find(string name) { return Objects(name).FirstOrDefault(); }

        /// <summary>
        /// An object outside the scene, as a prefab asset: it gets no messages; Instantiate copies it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static void Click(GameObject go)
        {
            var button = go.GetComponent<Button>();
            if (go.activeInHierarchy && button.enabled && button.interactable)
            {
                Guard(button.onClick.Invoke);
            }
        }

        public static void PointerEnter(GameObject go) { go.components.OfType<IPointerEnterHandler>().ToList().ForEach(h => Guard(() => h.OnPointerEnter(new PointerEventData()))); }
        public static void PointerExit(GameObject go) { go.components.OfType<IPointerExitHandler>().ToList().ForEach(h => Guard(() => h.OnPointerExit(new PointerEventData()))); }

        /// <summary>
        /// Both objects get OnTriggerEnter with the other's collider, unless a collider is disabled.
        /// </summary>
        public static void Trigger(GameObject a, GameObject b)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            // Only the colliders' enabled flags are checked. Unity needs at least one collider
            // marked as a trigger and a Rigidbody on one side before it sends OnTriggerEnter.
            if (ca.enabled && cb.enabled)
            {
                SendAll(a, "OnTriggerEnter", cb);
                SendAll(b, "OnTriggerEnter", ca);
            }
        }

        /// <summary>
        /// Sends OnCollisionEnter without checking for colliders or their enabled flags, unlike
        /// Trigger; Unity reports a collision only between enabled, non-trigger colliders.
        /// </summary>
        public static void Collide(GameObject a, GameObject b)
        {
            SendAll(a, "OnCollisionEnter", new Collision { gameObject = b });
            SendAll(b, "OnCollisionEnter", new Collision { gameObject = a });
        }

        public static void Focus(bool hasFocus) { Live().ToList().ForEach(g => SendAll(g, "OnApplicationFocus", hasFocus)); }
        public static void Pause(bool paused) { Live().ToList().ForEach(g => SendAll(g, "OnApplicationPause", paused)); }

        /// <summary>
        /// The next GUI pass gives this text to the text field that follows the label.
        /// </summary>
        public static void Type(string label, string text) { typed[label.Trim()] = text; }
        public static void Press(string buttonLabel) { pressed.Add(buttonLabel); }

        #endregion

        #region World

        internal static void Print(string message)
        {
            Logs.Add(message);
            Console.WriteLine(message);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.InWorld); }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken);
        }

        internal static void Added(Component component)
        {
            var b = component as MonoBehaviour;
            if (b != null && loading == 0 && component.gameObject.InWorld && component.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.enabled)
                {
                    Send(b, "OnEnable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (loading > 0)
            {
                return;
            }
            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b != null && b.awoken && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                Send(b, b.enabled ? "OnEnable" : "OnDisable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled && go.activeInHierarchy)
                {
                    Send(b, "OnEnable");
                }
            }
            go.transform.children.Where(c => c.gameObject.activeSelf).ToList().ForEach(c => Activate(c.gameObject));
        }

        /// <summary>
        /// OnDisable for the enabled scripts, and their coroutines stop, as on an inactive object.
        /// </summary>
        static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                if (b.enabled)
                {
                    Send(b, "OnDisable");
                }
                b.coroutines.ForEach(c => c.done = true);
                b.coroutines.Clear();
            }
            go.transform.children.Where(c => c.gameObject.activeSelf).ToList().ForEach(c => Deactivate(c.gameObject));
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                toDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go == null)
            {
                // A destroyed component is only marked destroyed: it gets no OnDisable or
                // OnDestroy and stays among its object's components. Unity sends both messages to
                // a destroyed script and removes it.
                obj.destroyed = true;
                return;
            }
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            go.transform.parent = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            go.transform.children.ToList().ForEach(c => DestroyTree(c.gameObject));
            go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>
        /// Copies the object with its children and components and their public or serialized fields;
        /// references inside the copied hierarchy point at the copies; listeners are not copied.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            loading++;
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            loading--;
            if (copy.InWorld && copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour)
            {
                ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            }
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every public or SerializeField field is copied, including NonSerialized ones
                    // and types Unity cannot serialize, such as dictionaries, which end up shared
                    // by reference. Unity's Instantiate leaves such fields at the values the new
                    // script's initializers give.
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
            {
                return mapped;
            }
            if (value is UnityEngine.Events.UnityEvent)
            {
                // Unity's Instantiate keeps the persistent listeners of a UnityEvent, whereas the
                // copy here starts with none.
                return new UnityEngine.Events.UnityEvent();
            }
            var list = value as IList;
            // Arrays are not generic types, so an array field is shared as it stands and its
            // elements keep pointing at the originals. Unity copies serialized arrays and remaps
            // references inside them to the copies.
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        #endregion

        #region Messages, coroutines and invokes

        /// <summary>
        /// Calls the script's own method of that name, private ones too; an exception is printed and
        /// the frame goes on, as in the engine.
        /// </summary>
        internal static object Send(MonoBehaviour target, string name, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), name, args.Length);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Print("Exception: " + e.InnerException);
                return null;
            }
        }

        static void SendAll(GameObject go, string name, object arg)
        {
            if (go.activeInHierarchy)
            {
                go.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, name, arg));
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Print("Exception: " + e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>
        /// Runs the coroutine to its next wait; a nested routine runs inside it, a met condition
        /// does not wait.
        /// </summary>
        static void Resume(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Print("Exception: " + e);
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    c.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                c.wait = top.Current;
                c.since = frame;
                var seconds = c.wait as WaitForSeconds;
                c.resumeAt = seconds == null ? 0 : time + seconds.seconds - Step / 2;
                if (c.wait == null || seconds != null || c.wait is WWW || !Ready(c))
                {
                    return;
                }
            }
            c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            var www = c.wait as WWW;
            if (www != null)
            {
                www.Wait();
            }
            return c.wait is WaitForSeconds ? time >= c.resumeAt
                : c.wait is WaitUntil ? ((WaitUntil)c.wait).predicate()
                : c.wait is WaitWhile ? !((WaitWhile)c.wait).predicate()
                : c.wait is Coroutine ? ((Coroutine)c.wait).done
                : www != null || frame > c.since;
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float rate)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = time + delay - Step / 2, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == owner && i.method == method);
        }

        static void RunInvocations()
        {
            invocations.RemoveAll(i => i.owner == null);
            foreach (var i in invocations.Where(i => time >= i.at).ToList())
            {
                if (i.rate > 0)
                {
                    i.at += i.rate;
                }
                else
                {
                    invocations.Remove(i);
                }
                Send(i.owner, i.method);
            }
        }

        #endregion
    }
}
