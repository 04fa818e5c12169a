// Stand-in for the game engine's Transform and RectTransform: a parent/child tree whose world
// position, rotation and scale follow the parents.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform m_parent;
        [System.NonSerialized] internal List<Transform> m_children = new List<Transform>();
        [System.NonSerialized] internal Vector3 m_localPosition;
        [System.NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [System.NonSerialized] internal Vector3 m_localScale = Vector3.one;

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = newParent;
            newParent?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Scene.RefreshHierarchy(m_gameObject);
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        /// <summary>
        /// Enumerates a copy of the child list, so reparenting children inside a foreach neither
        /// skips nor fails; Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Scales by lossyScale and then rotates, which matches Unity's full matrix only when no
        /// rotated ancestor has non-uniform scale; with such skew, Unity's result differs.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
            => position += relativeTo == Space.World ? translation : TransformDirection(translation);

        /// <summary>Turns this Transform into a RectTransform in place, as adding one does.</summary>
        internal RectTransform BecomeRect()
        {
            if (this is RectTransform rect) return rect;
            rect = new RectTransform
            {
                m_gameObject = m_gameObject, m_parent = m_parent, m_children = m_children,
                m_localPosition = m_localPosition, m_localRotation = m_localRotation, m_localScale = m_localScale
            };
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = rect;
            foreach (var child in m_children) child.m_parent = rect;
            m_gameObject.m_components[m_gameObject.m_components.IndexOf(this)] = rect;
            m_gameObject.m_transform = rect;
            if (m_gameObject.m_inScene) Scene.Components.Add(rect);
            m_destroyed = true;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A bare field: there are no anchors, pivot or rect, and setting it changes nothing else,
        /// unlike Unity, where sizeDelta is a property tied to the anchors and the rect.
        /// </summary>
        public Vector2 sizeDelta;
    }
}
