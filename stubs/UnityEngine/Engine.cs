// Stand-in for the Unity engine: the frame loop, Instantiate, Destroy and scene loading that Unity does for the game.
// The host (player/) builds the scenes, registers them and steps the frames; nothing here draws or simulates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static string ActiveScene = "";
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static bool _loading, _inFrame;
        private static string _pendingScene;

        /// <summary>Set by Application.Quit: the host ends its loop (and clears it when it starts a game).</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>An object outside the scene (no Awake, no Update, not found), an original for Instantiate.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { _prefab = true };

        /// <summary>
        /// Each frame runs FixedUpdate exactly once, then Update, due coroutines, LateUpdate and
        /// OnGUI, unlike Unity, which runs FixedUpdate zero or more times a frame by its fixed time
        /// step.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            _inFrame = true;
            Run(null);
            Run("FixedUpdate");
            Run("Update");
            foreach (MonoBehaviour m in Behaviours().Where(m => m._coroutines.Count > 0))
                foreach (Coroutine co in m._coroutines.ToArray())
                    if (m._coroutines.Contains(co) && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime)
                        Step(m, co);
            Run("LateUpdate");
            Run("OnGUI");
            _inFrame = false;
            foreach (Object o in _destroyQueue.ToArray())
                DestroyNow(o);
            _destroyQueue.Clear();
            Scene.RemoveAll(g => g._destroyed);
            Input.EndFrame();
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                Load(name);
            }
        }

        /// <summary>
        /// Outside a frame a scene is replaced at once, unlike Unity, whose LoadScene completes
        /// only in the next frame; a call made during a frame waits until that frame's end.
        /// </summary>
        internal static void Load(string name)
        {
            if (_inFrame)
            {
                _pendingScene = name;
                return;
            }
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in Scene.ToArray())
                DestroyNow(g);
            Scene.Clear();
            ActiveScene = name;
            _loading = true;
            try { build(); }
            finally { _loading = false; }
            foreach (GameObject g in Scene.ToArray())
                Awaken(g);
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            Scene.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToArray();

        private static void Run(string message)
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                if (m._destroyed || !m._awoken || !m.enabled || !m.gameObject.activeInHierarchy) continue;
                if (!m._started)
                {
                    m._started = true;
                    Call(m, "Start");
                }
                if (message != null) Call(m, message);
            }
        }

        private static void Call(MonoBehaviour m, string message)
        {
            Type type = m.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            if (method == null) return;
            // A Start declared as an IEnumerator is invoked and its iterator dropped, so its body
            // never runs, unlike Unity, which runs such a Start as a coroutine.
            try { method.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Step(MonoBehaviour m, Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                m._coroutines.Remove(co);
                return;
            }
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform._children.ToArray().SelectMany(c => Tree(c.gameObject)));

        internal static void Awaken(GameObject root)
        {
            if (_loading || !root.activeInHierarchy) return;
            foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy))
                foreach (MonoBehaviour m in g._components.OfType<MonoBehaviour>().ToArray())
                    if (!m._awoken && !m._destroyed)
                    {
                        m._awoken = true;
                        Call(m, "Awake");
                    }
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (g.activeInHierarchy)
                Awaken(g);
            else
                foreach (GameObject child in Tree(g))
                    foreach (MonoBehaviour m in child._components.OfType<MonoBehaviour>())
                        m._coroutines.Clear();
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) _destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is Component c && !(c is Transform))
            {
                c.gameObject._components.Remove(c);
                c._destroyed = true;
                return;
            }
            GameObject root = obj as GameObject ?? ((Component)obj).gameObject;
            root.transform.parent?._children.Remove(root.transform);
            foreach (GameObject g in Tree(root))
            {
                g._destroyed = true;
                foreach (Component comp in g._components)
                {
                    comp._destroyed = true;
                    (comp as MonoBehaviour)?._coroutines.Clear();
                }
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(root, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            copy.name = root.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Awaken(copy);
            return map[original];
        }

        private static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
                { layer = g.layer, tag = g.tag, _activeSelf = g._activeSelf };
            Transform t = copy.transform;
            t.localPosition = g.transform.localPosition;
            t.localRotation = g.transform.localRotation;
            t.localScale = g.transform.localScale;
            if (t is RectTransform rect) rect.anchoredPosition = ((RectTransform)g.transform).anchoredPosition;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[g] = copy;
            map[g.transform] = t;
            foreach (Component c in g._components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy._components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in g.transform._children.ToArray())
                CloneTree(child.gameObject, t, map);
            return copy;
        }

        // Unity's serialization rules: public or [SerializeField] fields of serializable types, never properties.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType)));
            return _fields[type] = list.ToArray();
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>
        /// Null fields of other [Serializable] class types stay null here, unlike Unity, which
        /// gives them a new instance.
        /// </summary>
        internal static void FillSerializedDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || f.FieldType.IsGenericType))
                    f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray
                        ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Clone(f.GetValue(from), map));
        }

        private static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Clone(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Clone(item, map));
                    return list;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            object clone = Activator.CreateInstance(t);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
