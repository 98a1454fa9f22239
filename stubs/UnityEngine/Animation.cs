// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent and WrapMode: legacy clip playback timed from Time.time; nothing is posed.
// A clip (a .anim file) is a data asset description; its events are described by the items of m_events:
//   Attack
//       UnityEngine.AnimationClip
//           length = 1
//           m_events[0].time = 0.3
//           m_events[0].functionName = OnSkillEvent
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        List<AnimationEvent> m_events = new List<AnimationEvent>();

        // The events an animator sends to its object's scripts as its state plays past their times.
        public AnimationEvent[] events
        {
            get { return m_events.ToArray(); }
            set { m_events = new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_events.Add(evt);
        }
    }

    // A clip's event: the receiver takes the parameter of its own parameter's type (string, float, int,
    // an object or the event itself).
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationState
    {
        float m_time;
        float m_mark;
        float m_speed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        // The time runs from the moment of Play at speed, while the state is enabled.
        public float time
        {
            get { return enabled ? m_time + (Time.time - m_mark) * m_speed : m_time; }
            set { m_time = value; m_mark = Time.time; }
        }

        public float speed
        {
            get { return m_speed; }
            set { time = time; m_speed = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        // A clip that plays once is over when its time passes its length.
        internal bool Running
        {
            get
            {
                if (!enabled)
                    return false;
                WrapMode mode = wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
                    return true;
                return time < length;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in m_states)
                {
                    if (state.name == name)
                        return state;
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = this[newName];
            if (old != null)
                m_states.Remove(old);
            AnimationState state = new AnimationState(clip, newName);
            if (state.wrapMode == WrapMode.Default)
                state.wrapMode = wrapMode;
            m_states.Add(state);
        }

        public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        // Plays the default clip.
        public bool Play()
        {
            if (clip == null)
                return false;
            if (this[clip.name] == null)
                AddClip(clip, clip.name);
            return Play(clip.name);
        }

        // Starts the named state from its beginning and stops the others.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            Stop();
            state.enabled = true;
            state.time = 0f;
            return true;
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.time = 0f;
                state.enabled = false;
            }
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states)
            {
                state.time = 0f;
                state.enabled = false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.Running;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_states)
                {
                    if (state.Running)
                        return true;
                }
                return false;
            }
        }
    }
}
