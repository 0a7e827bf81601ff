// Stand-in for the Unity engine's Transform (headless).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField]
        Vector3 m_LocalPosition;
        [SerializeField]
        Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        Vector3 m_LocalScale = Vector3.one;
        Transform parentValue;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? m_LocalScale : Vector3.Scale(parentValue.lossyScale, m_LocalScale); }
        }

        // The world pose (position, rotation, scale) is kept, as Unity's parent setter does.
        public Transform parent
        {
            get { return parentValue; }
            set
            {
                for (Transform t = value; t != null; t = t.parentValue)
                {
                    if (t == this)
                    {
                        return;
                    }
                }
                if (value == parentValue)
                {
                    return;
                }
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                if (parentValue == null)
                {
                    Engine.roots.Remove(gameObject);
                }
                SetParentRaw(value);
                if (value == null)
                {
                    Engine.roots.Add(gameObject);
                }
                position = pos;
                rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                gameObject.Refresh();
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A direct child by name, or a path of names separated by '/'.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t == null ? null : t.children.Find(c => c.name == part);
            }
            return t;
        }

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting inside a loop skips no child here,
        /// unlike Unity, whose enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return parentValue == null ? v : parentValue.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((parentValue == null ? p : parentValue.InverseTransformPoint(p)) - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
    }
}
