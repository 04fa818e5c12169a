// Stand-in for the game engine's player loop: the scene list, the life cycle (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, Invoke, OnDisable, OnDestroy), messages found by name,
// Instantiate's copy of a hierarchy and Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();
        internal static event Action AfterLateUpdate;
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static double s_fixedAccumulator;

        internal class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Repeat;
        }

        internal static IEnumerable<Component> AllComponents() => Components.Where(c => !c.m_destroyed);

        internal static void Register(GameObject go)
        {
            go.m_inScene = true;
            Objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.m_gameObject.m_inScene) return;
            Components.Add(c);
            if (c is MonoBehaviour mb) Sync(mb);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b is MonoBehaviour mb && b.m_gameObject != null && b.m_gameObject.m_inScene) Sync(mb);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            if (!root.m_inScene) return;
            foreach (var c in root.m_components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            foreach (var child in root.transform.m_children.ToArray())
                RefreshHierarchy(child.m_gameObject);
        }

        private static void Sync(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (!mb.m_awoken && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
            bool live = mb.m_awoken && mb.enabled && mb.m_gameObject.activeInHierarchy && !mb.m_destroyed;
            if (live && !mb.m_live)
            {
                mb.m_live = true;
                Send(mb, "OnEnable");
            }
            else if (!live && mb.m_live)
            {
                mb.m_live = false;
                Send(mb, "OnDisable");
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return s_methods[(type, name)] = found;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var method = Find(mb.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // The error carries only the exception's type and message; Unity logs the whole
                // exception with its stack trace.
                Debug.LogError($"{e.InnerException.GetType().Name} in {mb.GetType().Name}.{name}: {e.InnerException.Message}");
            }
        }

        /// <summary>Sends a message to every enabled behaviour of an active object.</summary>
        internal static void SendMessage(GameObject go, string name, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_live) Send(mb, name, arg);
        }

        private static void Broadcast(string name)
        {
            foreach (var c in Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_live && mb.m_started && !mb.m_destroyed) Send(mb, name);
        }

        internal static void Schedule(MonoBehaviour target, string method, float time, float repeat)
            => Invocations.Add(new Invocation { Target = target, Method = method, Due = Time.time + time, Repeat = repeat });

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        internal static void Frame(double dt)
        {
            foreach (var c in Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_live && !mb.m_started && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    Send(mb, "Start");
                }

            s_fixedAccumulator += dt * Time.timeScale;
            // There is no cap like Unity's Time.maximumDeltaTime: a long frame runs as many fixed
            // steps as its scaled time holds.
            while (Time.timeScale > 0 && s_fixedAccumulator >= Time.fixedDeltaTime - 1e-9)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.s_fixedTime += Time.fixedDeltaTime;
            }

            Time.unscaledDeltaTime = (float)dt;
            Time.deltaTime = (float)dt * Time.timeScale;
            Time.s_time += (double)dt * Time.timeScale;
            Time.s_unscaledTime += dt;
            Time.s_realtime += dt;
            Broadcast("Update");
            Broadcast("LateUpdate");
            foreach (var inv in Invocations.ToArray())
            {
                if (inv.Due > Time.time + 1e-5f) continue;
                if (inv.Repeat > 0) inv.Due += inv.Repeat; else Invocations.Remove(inv);
                if (!inv.Target) { Invocations.Remove(inv); continue; }
                Send(inv.Target, inv.Method);
            }
            AfterLateUpdate?.Invoke();
            Renderer.UpdateVisibility();
            ProcessDestroy();
            Time.frameCount++;
        }

        internal static void ProcessDestroy()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in batch)
                {
                    if (obj.m_destroyed) continue;
                    if (obj is GameObject go) DestroyTree(go, true);
                    else if (obj is Component c) DestroyComponent(c);
                    else obj.m_destroyed = true;
                }
            }
            Components.RemoveAll(c => c.m_destroyed);
            Objects.RemoveAll(g => g.m_destroyed);
        }

        private static void DestroyTree(GameObject go, bool detach)
        {
            foreach (var c in go.m_components.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform.m_children.ToArray()) DestroyTree(child.m_gameObject, false);
            if (detach && go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            go.transform.m_parent = null;
            go.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_live)
                {
                    mb.m_live = false;
                    Send(mb, "OnDisable");
                }
                if (mb.m_awoken) Send(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            if (!(c is Transform)) c.m_gameObject.m_components.Remove(c);
            Invocations.RemoveAll(i => i.Target == c);
        }

        /// <summary>Forgets the whole scene and the engine's clocks, so a new scene starts clean.</summary>
        internal static void Clear()
        {
            foreach (var go in Objects.ToArray()) go.m_destroyed = true;
            foreach (var c in Components) c.m_destroyed = true;
            Objects.Clear();
            Components.Clear();
            PendingDestroy.Clear();
            Invocations.Clear();
            AfterLateUpdate = null;
            s_fixedAccumulator = 0;
        }
    }

    public partial class MonoBehaviour
    {
        [NonSerialized] internal bool m_awoken, m_live, m_started;
    }

    /// <summary>Instantiate: copies a whole GameObject hierarchy and the fields the engine serialises.</summary>
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject root = original is GameObject g ? g : (original as Component)?.gameObject;
            if (root == null)
            {
                // A clone of an object with no GameObject is a member-by-member copy, so its
                // arrays and lists stay shared with the original and its name gets no (Clone);
                // Unity copies the serialised data into new collections.
                var copy = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_destroyed = false;
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var newRoot = CopyTree(root, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            newRoot.name = root.name + "(Clone)";

            var t = newRoot.transform;
            if (parent == null || worldPositionStays)
            {
                t.m_localPosition = root.transform.position;
                t.m_localRotation = root.transform.rotation;
                t.m_localScale = root.transform.lossyScale;
                if (parent != null) t.SetParent(parent, true);
            }
            else
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }

            foreach (var go in map.Values.OfType<GameObject>()) Scene.Register(go);
            foreach (var (_, to) in pairs) Scene.Components.Add(to);
            Scene.RefreshHierarchy(newRoot);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name, false) { layer = from.layer, tag = from.tag };
            to.m_activeSelf = from.m_activeSelf;
            if (from.transform is RectTransform) to.transform.BecomeRect();
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.m_localPosition = from.transform.m_localPosition;
            to.transform.m_localRotation = from.transform.m_localRotation;
            to.transform.m_localScale = from.transform.m_localScale;
            pairs.Add((from.transform, to.transform));
            foreach (var c in from.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.m_gameObject = to;
                to.m_components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in from.transform.m_children)
            {
                var childCopy = CopyTree(child.m_gameObject, map, pairs);
                childCopy.transform.m_parent = to.transform;
                to.transform.m_children.Add(childCopy.transform);
            }
            return to;
        }

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Cloner).Assembly;

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (!IsEngineType(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (CloneValue(f.GetValue(from), map, out var value)) f.SetValue(to, value);
                }
            }
        }

        private static bool CloneValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            var t = v.GetType();
            // Structs are copied whole, so a reference to an engine object inside one still points
            // into the original hierarchy; Unity remaps such references to the clone.
            if (t.IsValueType || v is string) return true;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (CloneValue(array.GetValue(i), map, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var item in (System.Collections.IList)v)
                    list.Add(CloneValue(item, map, out var e) ? e : null);
                result = list;
                return true;
            }
            if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
