// Stand-in for the Unity engine's GameObject and Component (headless).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool live;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name) : this(name, null)
        {
            Refresh();
        }

        // The object is not live (no Awake) until Refresh: Instantiate builds the whole copy first.
        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (parent == null)
            {
                Engine.roots.Add(this);
            }
            else
            {
                t.SetParentRaw(parent);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        public void SetActiveRecursively(bool state)
        {
            activeSelf = state;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActiveRecursively(state);
            }
            Refresh();
        }

        // Brings the subtree up to date with its active state: Awake on waking, coroutines stop on sleeping.
        internal void Refresh()
        {
            bool now = activeInHierarchy;
            // Waking calls only Awake here; Unity also sends OnEnable on activation and OnDisable
            // on deactivation.
            if (now != live)
            {
                live = now;
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && now && !b.awoken)
                    {
                        b.awoken = true;
                        Engine.Call(b, "Awake");
                    }
                    else if (b != null && !now)
                    {
                        Engine.StopCoroutines(b);
                    }
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Refresh();
            }
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.DestroyTree();
            }
            transform.SetParentRaw(null);
            Engine.roots.Remove(this);
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                Engine.StopCoroutines(c as MonoBehaviour);
                // OnDestroy goes to every behaviour here, awoken or not; Unity sends it only to
                // objects that were once active.
                if (c is MonoBehaviour)
                {
                    Engine.Call((MonoBehaviour)c, "OnDestroy");
                }
            }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return AddComponent(type, true);
        }

        internal Component AddComponent(Type type, bool wake)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (wake && b != null && live)
            {
                b.awoken = true;
                Engine.Call(b, "Awake");
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Collect(list);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // Calls the method on every behaviour of an active object, private ones too.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    received |= c is MonoBehaviour && Engine.Call((MonoBehaviour)c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool active
        {
            get { return gameObject.active; }
            set { gameObject.active = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }
}
