// Stand-in for the Unity engine's Behaviour, MonoBehaviour and coroutines (headless).
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs to the first yield at once; an inactive object cannot start one, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(time, () => Engine.Call(this, methodName), this, repeatRate);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int frame;
        float until;
        object wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Whatever it yields waits at least one frame; WaitForSeconds, a Coroutine or a WWW wait longer.
        internal bool Due
        {
            get
            {
                if (done || Engine.frameCount <= frame || Time.time < until)
                {
                    return false;
                }
                Coroutine c = wait as Coroutine;
                WWW w = wait as WWW;
                return (c == null || c.done) && (w == null || w.isDone);
            }
        }

        // An exception ends the coroutine and goes on to the caller.
        internal void Step()
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            finally
            {
                done |= !more;
            }
            if (more)
            {
                wait = routine.Current;
                frame = Engine.frameCount;
                WaitForSeconds s = wait as WaitForSeconds;
                until = s == null ? 0 : Time.time + s.seconds;
                return;
            }
            // One that waits on this goes on at once, as in Unity.
            foreach (Coroutine c in Engine.coroutines.ToArray())
            {
                if (c.wait == this && !c.done)
                {
                    c.Step();
                }
            }
        }
    }
}
