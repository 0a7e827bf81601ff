// Stand-in for the Unity engine's Object, Instantiate and Destroy (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class Object
    {
        [SerializeField]
        string m_Name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object ? this == (Object)o : o == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(go, null, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.transform.position = go.transform.position;
            copy.transform.rotation = go.transform.rotation;
            copy.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name, parent);
            copy.layer = go.layer;
            copy.tag = go.tag;
            copy.activeSelf = go.activeSelf;
            map[go] = copy;
            map[go.transform] = copy.transform;
            foreach (Component c in go.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType(), false);
                }
            }
            foreach (Transform child in go.transform)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Copies what Unity serializes: public and [SerializeField] fields, arrays and lists anew.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                return map.ContainsKey(o) ? map[o] : o;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array na = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return na;
            }
            if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v)
                {
                    nl.Add(CopyValue(e, map));
                }
                return nl;
            }
            // Other class instances are shared with the clone; Unity deep-copies fields of
            // [Serializable] classes.
            return v;
        }

        // A GameObject goes with its children, leaving its parent and the scene; a Transform stays.
        public static void Destroy(Object obj, float t = 0)
        {
            // Removal is immediate here; Unity defers it to the end of the frame. A Transform is
            // skipped silently, where Unity logs an error.
            if (t > 0)
            {
                Engine.Schedule(t, () => Destroy(obj));
            }
            else if (obj is GameObject)
            {
                ((GameObject)obj).DestroyTree();
            }
            else if (obj != null && !(obj is Transform))
            {
                Component c = obj as Component;
                if (c != null)
                {
                    c.gameObject.components.Remove(c);
                    Engine.StopCoroutines(c as MonoBehaviour);
                }
                obj.destroyed = true;
            }
        }
    }
}
