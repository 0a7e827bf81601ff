// Stand-in for the Unity engine's audio and legacy Animation (headless: nothing is heard or moved, what plays is recorded).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here; Unity's length is read-only and is taken from the audio data.
        /// </summary>
        public float length;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float startTime;

        // Every clip Play was called with, in order (the stand-in's record).
        public readonly List<AudioClip> played = new List<AudioClip>();

        // A non-looping clip of known length ends after that length.
        public bool isPlaying
        {
            // With no clip, this stub reports playing until Stop, unlike Unity, where Play without
            // a clip plays nothing.
            get { return playing && (loop || clip == null || clip.length <= 0 || Time.time < startTime + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            played.Add(clip);
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Settable, with a default of 1, here; Unity's is read-only and is set by the clip's
        /// curves.
        /// </summary>
        public float length = 1;
    }

    public class AnimationState
    {
        public readonly AnimationClip clip;
        public readonly string name;
        public float speed = 1, time;
        public WrapMode wrapMode;
        public bool enabled;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public float length
        {
            get { return clip == null ? 0 : clip.length; }
        }

        public float normalizedTime
        {
            get { return length == 0 ? 0 : time / length; }
            set { time = value * length; }
        }
    }

    // States are made from the serialized clips, so a copy gets states of its own.
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        [SerializeField]
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField]
        List<string> m_Names = new List<string>();
        List<AnimationState> states;

        // The name of every state played, in order (the stand-in's record).
        public readonly List<string> played = new List<string>();

        List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++)
                    {
                        states.Add(new AnimationState(m_Clips[i], m_Names[i]));
                    }
                }
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator()
        {
            return States.ToArray().GetEnumerator();
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            States.Add(new AnimationState(clip, newName));
            m_Clips.Add(clip);
            m_Names.Add(newName);
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (this[clip.name] == null)
            {
                AddClip(clip, clip.name);
            }
            return Play(clip.name);
        }

        // Stops the other states; the played one goes on from its current time, as in Unity.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            // Layers are not kept: every other state stops, whereas Unity's default Play stops
            // only the states on the same layer.
            foreach (AnimationState s in States)
            {
                if (s != state && s.enabled)
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
            state.enabled = true;
            played.Add(animation);
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        // A clip that plays once stops and rewinds at its end; ClampForever holds its last frame.
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in States)
            {
                if (!s.enabled)
                {
                    continue;
                }
                s.time += deltaTime * s.speed;
                // When both the state and the component are left at Default, the state acts as
                // Once here; Unity falls back to the clip's own wrap mode.
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (mode == WrapMode.ClampForever)
                {
                    s.time = System.Math.Max(0, System.Math.Min(s.length, s.time));
                }
                else if ((mode == WrapMode.Default || mode == WrapMode.Once) && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }
    }
}
