// Stand-in for UnityEngine.Animator and its state records: parameters and the current state per layer, timed from Time.time; no pose is computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

        // A state being played: its hashes and the state time, counted in seconds of the state's clip.
        class State
        {
            public int fullPathHash;
            public int shortNameHash;
            public string name;
            public float length = 1f;
            public float timeAtMark;
            public float mark;
        }

        class Layer
        {
            public State current;
            public State next;
            public float transitionStart;
            public float transitionEnd;
            public float weight;
        }

        readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        readonly List<Layer> m_layers = new List<Layer>();
        float m_speed = 1f;
        float m_manualTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        public bool hasRootMotion { get { return false; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Vector3 rootPosition { get { return transform.position; } }

        // Changing the speed keeps the time each state has run so far.
        public float speed
        {
            get { return m_speed; }
            set
            {
                foreach (Layer layer in m_layers)
                {
                    Remark(layer.current);
                    Remark(layer.next);
                }
                m_speed = value;
            }
        }

        float Now { get { return Time.time + m_manualTime; } }

        void Remark(State state)
        {
            if (state == null)
                return;
            state.timeAtMark = StateTime(state);
            state.mark = Now;
        }

        float StateTime(State state) { return state.timeAtMark + (Now - state.mark) * m_speed; }

        // Unity's hash of a name: CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int hash = (int)~crc;
            lock (s_names)
                s_names[hash] = name;
            return hash;
        }

        static string LayerName(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

        Layer GetLayer(int index)
        {
            if (index < 0)
                index = 0;
            while (m_layers.Count <= index)
                m_layers.Add(new Layer { weight = m_layers.Count == 0 ? 1f : 0f });
            Layer layer = m_layers[index];
            if (layer.next != null && Now >= layer.transitionEnd)
            {
                layer.current = layer.next;
                layer.next = null;
            }
            return layer;
        }

        State MakeState(string name, int hash, int layer, float normalizedTime)
        {
            State state = new State();
            string prefix = LayerName(layer) + ".";
            if (name == null && s_names.TryGetValue(hash, out name) && name.StartsWith(prefix, StringComparison.Ordinal))
                name = name.Substring(prefix.Length);
            state.name = name;
            state.shortNameHash = name != null ? StringToHash(name) : hash;
            state.fullPathHash = name != null ? StringToHash(prefix + name) : hash;
            AnimationClip clip = runtimeAnimatorController != null && name != null ? runtimeAnimatorController.FindClip(name) : null;
            if (clip != null && clip.length > 0f)
                state.length = clip.length;
            state.mark = Now;
            state.timeAtMark = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * state.length;
            return state;
        }

        void Start(string name, int hash, int layer, float normalizedTime, float fade, bool fadeInSeconds)
        {
            Layer l = GetLayer(layer);
            State state = MakeState(name, hash, Math.Max(layer, 0), normalizedTime);
            float seconds = fadeInSeconds || l.current == null ? fade : fade * l.current.length;
            if (l.current == null || seconds <= 0f)
            {
                l.current = state;
                l.next = null;
                return;
            }
            l.next = state;
            l.transitionStart = Now;
            l.transitionEnd = Now + seconds / Math.Max(Math.Abs(m_speed), 1e-6f);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Start(stateName, 0, layer, normalizedTime, 0f, false); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Start(null, stateNameHash, layer, normalizedTime, 0f, false); }

        // The fade is a fraction of the current state's length.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Start(stateName, 0, layer, normalizedTimeOffset, normalizedTransitionDuration, false);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            Start(stateName, 0, layer, 0f, fixedTransitionDuration, true);
        }

        // Advances every state by deltaTime besides the game clock.
        public void Update(float deltaTime)
        {
            m_manualTime += deltaTime;
        }

        AnimatorStateInfo Info(State state)
        {
            if (state == null)
                return new AnimatorStateInfo();
            return new AnimatorStateInfo(state.fullPathHash, state.shortNameHash, state.length, StateTime(state) / state.length, m_speed);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex).current); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex).next); }
        public bool IsInTransition(int layerIndex) { return GetLayer(layerIndex).next != null; }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            Layer layer = GetLayer(layerIndex);
            if (layer.next == null)
                return new AnimatorTransitionInfo();
            string prefix = LayerName(layerIndex) + ".";
            string from = layer.current.name != null ? prefix + layer.current.name : "";
            string to = layer.next.name != null ? prefix + layer.next.name : "";
            float span = layer.transitionEnd - layer.transitionStart;
            return new AnimatorTransitionInfo(StringToHash(from + " -> " + to), span > 0f ? (Now - layer.transitionStart) / span : 1f);
        }

        public void SetLayerWeight(int layerIndex, float weight) { GetLayer(layerIndex).weight = weight; }
        public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).weight; }

        T Get<T>(int id)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
        }

        public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }

        // With no state graph to follow, a trigger moves the base layer to the state of the same
        // name and is used up by it.
        public void SetTrigger(string name)
        {
            Play(name, 0);
            ResetTrigger(name);
        }

        public void ResetTrigger(string name) { m_parameters.Remove(StringToHash(name)); }
    }

    public struct AnimatorStateInfo
    {
        int m_fullPathHash;
        int m_shortNameHash;
        float m_length;
        float m_normalizedTime;
        float m_speed;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float length, float normalizedTime, float speed)
        {
            m_fullPathHash = fullPathHash;
            m_shortNameHash = shortNameHash;
            m_length = length;
            m_normalizedTime = normalizedTime;
            m_speed = speed;
        }

        public int fullPathHash { get { return m_fullPathHash; } }
        public int shortNameHash { get { return m_shortNameHash; } }
        public int nameHash { get { return m_fullPathHash; } }
        // Tags live in the controller asset, which holds none here.
        public int tagHash { get { return 0; } }
        public float length { get { return m_length; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float speed { get { return m_speed; } }

        // Matches the short name or the full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_fullPathHash != 0 && (hash == m_fullPathHash || hash == m_shortNameHash);
        }

        public bool IsTag(string tag) { return tagHash != 0 && Animator.StringToHash(tag) == tagHash; }
    }

    public struct AnimatorTransitionInfo
    {
        int m_nameHash;
        float m_normalizedTime;

        internal AnimatorTransitionInfo(int nameHash, float normalizedTime)
        {
            m_nameHash = nameHash;
            m_normalizedTime = normalizedTime;
        }

        // The hash of "Base Layer.From -> Base Layer.To".
        public int nameHash { get { return m_nameHash; } }
        public int fullPathHash { get { return m_nameHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }

        public bool IsName(string name) { return m_nameHash != 0 && Animator.StringToHash(name) == m_nameHash; }
    }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        internal virtual AnimationClip FindClip(string name)
        {
            foreach (AnimationClip clip in animationClips)
            {
                if (clip != null && clip.name == name)
                    return clip;
            }
            return null;
        }
    }

    // A controller that plays another one with some of its clips replaced, by the replaced clip's name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (m_overrides.TryGetValue(name, out clip))
                    return clip;
                return runtimeAnimatorController != null ? runtimeAnimatorController.FindClip(name) : null;
            }
            set { m_overrides[name] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return this[clip.name]; }
            set { this[clip.name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                AnimationClip[] clips = runtimeAnimatorController != null ? (AnimationClip[])runtimeAnimatorController.animationClips.Clone() : new AnimationClip[0];
                for (int i = 0; i < clips.Length; i++)
                {
                    AnimationClip clip;
                    if (clips[i] != null && m_overrides.TryGetValue(clips[i].name, out clip) && clip != null)
                        clips[i] = clip;
                }
                return clips;
            }
            set { }
        }

        // A state plays the clip named as it; an override for that name replaces it.
        internal override AnimationClip FindClip(string name)
        {
            AnimationClip clip;
            if (m_overrides.TryGetValue(name, out clip) && clip != null)
                return clip;
            return runtimeAnimatorController != null ? runtimeAnimatorController.FindClip(name) : null;
        }
    }
}
