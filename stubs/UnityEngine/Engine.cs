// Stand-in for the Unity engine's player loop (not the engine itself): scene loading, prefabs,
// Instantiate and Destroy, and the messages Awake, OnEnable, Start, Update, coroutines,
// OnDisable and OnDestroy, called as the engine calls them. The host (the example or a test)
// builds the scene, sets the input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool BuildingPrefab;
        private static bool _loading;
        private static readonly List<Component> _scene = new List<Component>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What scripts threw from their messages; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static List<Component> Components() { return _scene.Where(c => !c._destroyed).ToList(); }

        /// <summary>Builds objects outside the scene, as a prefab asset: no messages, not found.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            bool outer = BuildingPrefab;
            BuildingPrefab = true;
            try { return build(); }
            finally { BuildingPrefab = outer; }
        }

        /// <summary>Loads a scene: builds it, then wakes its active objects as a scene load does.</summary>
        public static void Load(Action build)
        {
            _loading = true;
            try { build(); }
            finally { _loading = false; }
            foreach (Component c in Components()) Activate(c);
            FlushDestroy();
        }

        /// <summary>Unloads everything and starts again from an empty scene, time and input.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Components().Select(c => c.transform.root.gameObject).Distinct())
                Destroy(root);
            FlushDestroy();
            _scene.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Hits.Clear();
            Errors.Clear();
        }

        /// <summary>One frame: pending Starts, Updates, coroutines, then the destroys asked for.</summary>
        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.Advance(deltaTime);
            List<MonoBehaviour> scripts = Components().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour m in scripts)
                if (!m._started && m._awoken && m.isActiveAndEnabled && !m._destroyed)
                {
                    m._started = true;
                    Send(m, "Start");
                }
            foreach (MonoBehaviour m in scripts)
                if (m._started && m.isActiveAndEnabled && !m._destroyed) Send(m, "Update");
            foreach (MonoBehaviour m in scripts)
                foreach (Coroutine co in m._coroutines.ToList())
                    if (!m._destroyed && m.gameObject.activeInHierarchy && m._coroutines.Contains(co) && co.Due && !Step(co))
                        m._coroutines.Remove(co);
            FlushDestroy();
            Input.EndFrame();
        }

        public static void Frames(int count, float deltaTime = 1 / 60f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        private static bool Step(Coroutine co)
        {
            try { return co.Step(); }
            catch (Exception e) { Errors.Add(e); return false; }
        }

        internal static void Added(Component c)
        {
            if (!c.gameObject._scene) return;
            _scene.Add(c);
            if (!_loading) Activate(c);
        }

        private static void Activate(Component c)
        {
            if (c._destroyed || !c.gameObject._scene || !c.gameObject.activeInHierarchy) return;
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b._enabled && !b._enableSent && !c._destroyed && c.gameObject.activeInHierarchy)
            {
                b._enableSent = true;
                Send(c, "OnEnable");
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b._enableSent)
            {
                b._enableSent = false;
                Send(c, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (_loading) return;
            foreach (GameObject g in Hierarchy(go, true))
                foreach (Component c in g._components.ToList())
                {
                    if (active) Activate(c);
                    else if (!g.activeInHierarchy) Disable(c);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (_loading || !b._awoken || !b.gameObject.activeInHierarchy) return;
            if (b._enabled) Activate(b);
            else Disable(b);
        }

        /// <summary>The object and its descendants, parents first; activeOnly skips inactive branches.</summary>
        private static List<GameObject> Hierarchy(GameObject root, bool activeOnly)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform._children)
                    if (!activeOnly || child.gameObject._activeSelf) list.Add(child.gameObject);
            return list;
        }

        internal static void Destroy(Object obj)
        {
            _toDestroy.Add(obj);
        }

        private static void FlushDestroy()
        {
            while (_toDestroy.Count > 0)
            {
                Object obj = _toDestroy[0];
                _toDestroy.RemoveAt(0);
                if (obj._destroyed) continue;
                if (obj is GameObject go)
                {
                    List<GameObject> all = Hierarchy(go, false);
                    foreach (GameObject g in all)
                        foreach (Component c in g._components.ToList()) Disable(c);
                    foreach (GameObject g in all)
                        foreach (Component c in g._components.ToList())
                            if (c._awoken && !c._destroyed) Send(c, "OnDestroy");
                    go.transform.parent = null;
                    foreach (GameObject g in Hierarchy(go, false))
                    {
                        g._destroyed = true;
                        foreach (Component c in g._components) c._destroyed = true;
                    }
                }
                else if (obj is Component comp)
                {
                    Disable(comp);
                    if (comp._awoken) Send(comp, "OnDestroy");
                    comp.gameObject._components.Remove(comp);
                    comp._destroyed = true;
                }
                else obj._destroyed = true;
            }
            _scene.RemoveAll(c => c._destroyed);
        }

        /// <summary>Calls a message: the most-derived declaration of that name, private ones too.</summary>
        private static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(c, null);
                // Unity runs Start as a coroutine when it returns IEnumerator, but not Awake or
                // Update; this stub starts a coroutine for any message that returns one.
                if (result is IEnumerator routine && c is MonoBehaviour m) m.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            else if (position.HasValue)
            {
                t.localPosition = position.Value;
                t.localRotation = rotation.Value;
            }
            else
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            List<Component> added = new List<Component>();
            foreach (GameObject o in Hierarchy(copy, false))
                if (o._scene) added.AddRange(o._components.Where(c => !(c is Transform)));
            _scene.AddRange(added);
            if (!_loading) foreach (Component c in added) Activate(c);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component clone = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)clone)._enabled = b._enabled;
                map[c] = clone;
            }
            foreach (Transform child in source.transform._children)
                Clone(child.gameObject, map).transform.AttachTo(copy.transform);
            return copy;
        }

        /// <summary>Copies the serialised fields: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialised = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (serialised && Serialisable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        private static bool Serialisable(Type type)
        {
            // Unity skips nested lists or arrays, Dictionary, and structs without [Serializable].
            // This check accepts all of them: it recurses into element types, takes every value
            // type, and Dictionary carries [Serializable] in .NET.
            if (type.IsArray) return Serialisable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(type.GetGenericArguments()[0]);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // Here a null field of a [Serializable] class stays null in the copy, whereas
                // Unity's serialiser never leaves such a field null and puts a new instance there.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            if (value.GetType().IsValueType) return value;
            object clone = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
