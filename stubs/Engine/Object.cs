// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject and the inspector attributes). Plain C#: objects live
// in one scene list, messages are found by name, Destroy takes effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] private string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }
        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Cloner.Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj)
        {
            if (obj) Scene.PendingDestroy.Add(obj);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for GameObject gives an empty array, unlike
            // Unity, which returns the GameObjects.
            var found = Scene.AllComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToList();
            var array = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array[i] = found[i];
            return array;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_gameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => m_gameObject.GetComponentsInChildren(results);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Scene.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Scene.Schedule(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scene.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scene.Invocations.RemoveAll(i => i.Target == this);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_inScene;
        [NonSerialized] internal Transform m_transform;

        /// <summary>
        /// The layer and tag are plain fields that take any value, whereas Unity rejects layers
        /// outside 0 to 31 and tags that are not defined.
        /// </summary>
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene) Scene.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!m_inScene || m_destroyed) return false;
                for (var t = m_transform; t != null; t = t.parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Scene.RefreshHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return m_transform.BecomeRect();
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in req.Types)
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            var component = (Component)Activator.CreateInstance(type);
            component.m_gameObject = this;
            m_components.Add(component);
            Scene.ComponentAdded(component);
            return component;
        }

        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var results = new List<T>();
            Collect(this, includeInactive, results);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>());
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.m_activeSelf) return;
            results.AddRange(go.GetComponents<T>());
            foreach (var child in go.m_transform.m_children)
                Collect(child.m_gameObject, includeInactive, results);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.parent)
            {
                var c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Scene.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] Types;
        public RequireComponent(Type a, Type b = null, Type c = null) { Types = new[] { a, b, c }; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
