// Stand-in for UnityEngine.Animator and its state records: parameters and the current state per layer, timed from Time.time; no pose is computed.
// A controller (a .controller file) is a data asset description of its base layer:
//   Actor_1_Animator_Controller
//       RuntimeAnimatorController
//           actionParameter = BaseLayerAction        the int parameter whose value picks the state
//           parameters = SkillComplete, true         parameters and their start values (true / false, 1.5, 3)
//           states = Idle_0, Idle, 1, 0, true; Attack_1001, AttackCombo, 0.8, 1001, false
//             each state: name, tag, clip length, the action value that enters it from any state, loops, and the name of
//             its clip if not the state's (an override controller replaces clips by that name)
//           events = Attack_1, 0, OnSkillStart, 101; Attack_1, 0.3, OnSkillEvent, 0
//             the events of the clip each state plays: state, time in seconds, function, parameter
// The first state is the default one; a state that does not loop goes back to it at its clip's end.
// As a state's time passes an event of its clip, the scripts of the animator's object that have the
// event's function get it, with the parameter read as their parameter's type (string, float or int).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

        // A state being played: its hashes and the state time, counted in seconds of the state's clip.
        class State
        {
            public int fullPathHash;
            public int shortNameHash;
            public int tagHash;
            public int action;
            public bool loop;
            public float length = 1f;
            public float timeAtMark;
            public float mark;
            public AnimationClip clip;
            // The state time up to which the clip's events have been sent.
            public float eventTime = -1f;
        }

        // Each animator has its own parameters and states: a copy starts without them.
        [NonSerialized] readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        [NonSerialized] readonly Dictionary<int, State> m_layers = new Dictionary<int, State>();
        float m_speed = 1f;

        RuntimeAnimatorController m_controller;

        // Setting a controller starts it over: its parameters take their start values, its default state plays.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                m_parameters.Clear();
                m_layers.Clear();
                RuntimeAnimatorController graph = value != null ? value.Graph : null;
                if (graph == null)
                    return;
                foreach (AnimatorParameterDescription parameter in graph.parameters)
                    m_parameters[StringToHash(parameter.name)] = parameter.StartValue();
                if (graph.states.Length > 0)
                    Play(graph.states[0].name, 0, 0f);
            }
        }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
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
                foreach (State state in m_layers.Values)
                {
                    state.timeAtMark = StateTime(state);
                    state.mark = Time.time;
                }
                m_speed = value;
            }
        }

        float StateTime(State state) { return state.timeAtMark + (Time.time - state.mark) * m_speed; }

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

        // The state starts at normalizedTime (0 unless given); its length is that of the clip of the
        // same name in the controller, else the described state's, else 1 second. A hash not made by
        // StringToHash stays bare.
        void Start(string name, int hash, int layer, float normalizedTime)
        {
            layer = Math.Max(layer, 0);
            string prefix = (layer == 0 ? "Base Layer" : "Layer " + layer) + ".";
            if (name == null)
            {
                lock (s_names)
                    s_names.TryGetValue(hash, out name);
                if (name != null && name.StartsWith(prefix, StringComparison.Ordinal))
                    name = name.Substring(prefix.Length);
            }
            State state = new State { mark = Time.time };
            RuntimeAnimatorController graph = runtimeAnimatorController != null ? runtimeAnimatorController.Graph : null;
            AnimatorStateDescription? described = graph != null && name != null ? graph.FindState(name) : null;
            if (described.HasValue)
                name = described.Value.name;
            state.shortNameHash = name != null ? StringToHash(name.Substring(name.LastIndexOf('.') + 1)) : hash;
            if (described.HasValue)
            {
                state.tagHash = StringToHash(described.Value.tag);
                state.action = described.Value.action;
                state.loop = described.Value.loop;
                state.length = described.Value.length > 0f ? described.Value.length : 1f;
            }
            else if (graph != null && graph.actionParameter != null)
            {
                state.action = Get<int>(StringToHash(graph.actionParameter));
            }
            state.fullPathHash = name != null ? StringToHash(prefix + name) : hash;
            string clipName = described.HasValue && !string.IsNullOrEmpty(described.Value.clip) ? described.Value.clip : name;
            AnimationClip clip = runtimeAnimatorController != null && clipName != null ? runtimeAnimatorController.FindClip(clipName) : null;
            if (clip != null && clip.length > 0f)
                state.length = clip.length;
            state.clip = clip;
            state.timeAtMark = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * state.length;
            if (state.timeAtMark > 0f)
                state.eventTime = state.timeAtMark;
            m_layers[layer] = state;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Start(stateName, 0, layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Start(null, stateNameHash, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            State state;
            if (!m_layers.TryGetValue(layerIndex, out state))
                return new AnimatorStateInfo();
            return new AnimatorStateInfo(state.fullPathHash, state.shortNameHash, state.tagHash, state.length, StateTime(state) / state.length);
        }

        // One step of the base layer's graph, once a frame before OnAnimatorMove: a new value of the action
        // parameter moves to the state it names; a state that does not loop goes back to the default one at its end.
        internal void Evaluate()
        {
            RuntimeAnimatorController graph = runtimeAnimatorController != null ? runtimeAnimatorController.Graph : null;
            if (graph == null || graph.states.Length == 0)
                return;
            State state;
            if (!m_layers.TryGetValue(0, out state))
            {
                Play(graph.states[0].name, 0, 0f);
                return;
            }
            // A controller without an action parameter only plays the states it is told to.
            int action = graph.actionParameter != null ? Get<int>(StringToHash(graph.actionParameter)) : state.action;
            if (action != state.action)
            {
                foreach (AnimatorStateDescription next in graph.states)
                {
                    if (next.action == action)
                    {
                        Play(next.name, 0, 0f);
                        return;
                    }
                }
            }
            SendEvents(state);
            State current;
            if (!m_layers.TryGetValue(0, out current) || current != state)
                return;
            if (!state.loop && StateTime(state) >= state.length)
                Play(graph.states[0].name, 0, 0f);
        }

        // The clip's events from the last time sent up to the state's time (its end, for a state that
        // does not loop), each loop of a looping state sending them again.
        void SendEvents(State state)
        {
            if (state.clip == null || state.clip.events.Length == 0)
                return;
            float from = state.eventTime;
            float to = state.loop ? StateTime(state) : Math.Min(StateTime(state), state.length);
            if (to <= from)
                return;
            state.eventTime = to;
            for (int loop = Math.Max(0, (int)Math.Floor(from / state.length)); loop * state.length <= to; loop++)
            {
                foreach (AnimationEvent evt in state.clip.events)
                {
                    float at = loop * state.length + evt.time;
                    if (at > from && at <= to)
                        Send(evt);
                }
                if (!state.loop)
                    break;
            }
        }

        void Send(AnimationEvent evt)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.m_destroyed ? null : PlayerLoop.FindMethod(behaviour.GetType(), evt.functionName);
                if (method == null)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                Type type = parameters.Length == 1 ? parameters[0].ParameterType : null;
                object value = type == typeof(string) ? evt.stringParameter : type == typeof(float) ? evt.floatParameter
                    : type == typeof(int) ? (object)evt.intParameter : type == typeof(AnimationEvent) ? evt : (object)evt.objectReferenceParameter;
                received |= PlayerLoop.CallByName(behaviour, evt.functionName, value);
            }
            if (!received)
                Console.Error.WriteLine("AnimationEvent " + evt.functionName + " has no receiver!");
        }

        // A state change is immediate (nothing is blended), so no layer is ever between two states.
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        public void SetLayerWeight(int layerIndex, float weight) { }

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

        // A trigger moves the base layer to the state of the same name, which uses it up.
        public void SetTrigger(string name) { Play(name, 0); }
    }

    public struct AnimatorStateInfo
    {
        int m_fullPathHash;
        int m_shortNameHash;
        int m_tagHash;
        float m_length;
        float m_normalizedTime;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float length, float normalizedTime)
        {
            m_fullPathHash = fullPathHash;
            m_shortNameHash = shortNameHash;
            m_tagHash = tagHash;
            m_length = length;
            m_normalizedTime = normalizedTime;
        }

        public int nameHash { get { return m_fullPathHash; } }
        public int tagHash { get { return m_tagHash; } }
        public float length { get { return m_length; } }
        public float normalizedTime { get { return m_normalizedTime; } }

        // Matches the short name or the full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_fullPathHash != 0 && (hash == m_fullPathHash || hash == m_shortNameHash);
        }

        public bool IsTag(string tag) { return m_tagHash != 0 && Animator.StringToHash(tag) == m_tagHash; }
    }

    public struct AnimatorTransitionInfo
    {
        public int nameHash { get { return 0; } }
    }

    public struct AnimatorStateDescription
    {
        public string name;
        public string tag;
        public float length;
        public int action;
        public bool loop;
        public string clip;
    }

    public struct AnimatorEventDescription
    {
        public string state;
        public float time;
        public string function;
        public string parameter;

        internal AnimationEvent ToEvent()
        {
            float number;
            float.TryParse(parameter, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
            int whole;
            int.TryParse(parameter, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out whole);
            return new AnimationEvent { functionName = function, time = time, stringParameter = parameter, floatParameter = number, intParameter = whole };
        }
    }

    public struct AnimatorParameterDescription
    {
        public string name;
        public string value;

        internal object StartValue()
        {
            bool flag;
            if (bool.TryParse(value, out flag))
                return flag;
            if (value.Contains("."))
                return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            return int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public string actionParameter;
        public AnimatorParameterDescription[] parameters = new AnimatorParameterDescription[0];
        public AnimatorStateDescription[] states = new AnimatorStateDescription[0];
        public AnimatorEventDescription[] events = new AnimatorEventDescription[0];
        // The clips of the described states, made once: the state's name and length and its events.
        readonly Dictionary<string, AnimationClip> m_stateClips = new Dictionary<string, AnimationClip>();

        // The controller whose states play: an override controller plays those of the one it overrides.
        internal virtual RuntimeAnimatorController Graph { get { return this; } }

        // By full path ("Base Layer.Idle_0"), as named, or by the last part of the name.
        internal AnimatorStateDescription? FindState(string name)
        {
            foreach (AnimatorStateDescription state in states)
            {
                if (state.name == name || "Base Layer." + state.name == name || state.name.EndsWith("." + name, StringComparison.Ordinal))
                    return state;
            }
            return null;
        }

        internal virtual AnimationClip FindClip(string name)
        {
            foreach (AnimationClip clip in animationClips)
            {
                if (clip != null && clip.name == name)
                    return clip;
            }
            AnimationClip made;
            if (m_stateClips.TryGetValue(name, out made))
                return made;
            AnimatorStateDescription? state = FindState(name);
            if (!state.HasValue)
                return null;
            made = new AnimationClip { name = state.Value.name, length = state.Value.length, wrapMode = state.Value.loop ? WrapMode.Loop : WrapMode.Once };
            foreach (AnimatorEventDescription evt in events)
            {
                if (evt.state == state.Value.name)
                    made.AddEvent(evt.ToEvent());
            }
            m_stateClips[name] = made;
            return made;
        }
    }

    // A controller that plays another one with some of its clips replaced, by the replaced clip's name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override RuntimeAnimatorController Graph { get { return runtimeAnimatorController != null ? runtimeAnimatorController.Graph : null; } }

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
