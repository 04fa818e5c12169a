// Stand-in for the game engine's UI (Text, Image, RawImage, Button, Slider), its events
// (UnityAction, UnityEvent) and its EventSystem, which does no hit testing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction call) => m_listeners.Remove(call);
        public void Invoke() { foreach (var l in m_listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in m_listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public Type type;
        /// <summary>
        /// A plain field with no clamp, unlike Unity, whose setter clamps fillAmount to the range 0
        /// to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Only OnEnable and OnDisable set it here, unlike Unity, where current also has a public
        /// setter.
        /// </summary>
        public static EventSystem current { get; private set; }

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>No UI hit testing here: a pointer is never over a UI object.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Named by a using alias only.</summary>
    public static class SceneManager { }
}
