// Stand-in for Unity's player loop: RunFrame runs one frame of script messages, coroutines, Invoke timers, scene loads and delayed destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>
        /// Each RunFrame moves time forward by exactly this step, so time here advances in fixed
        /// frames of 1/30 second. Unity's frame time is instead the measured time between real
        /// frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        const double TimeEpsilon = 1e-6;

        public static bool quitRequested;

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_timedDestroy = new List<KeyValuePair<double, Object>>();
        static readonly List<SceneLoad> s_sceneLoads = new List<SceneLoad>();
        static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();

        sealed class Messages
        {
            public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy, OnAnimatorMove, OnGUI;
        }

        sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
            public float repeatRate;
        }

        sealed class SceneLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation operation;
        }

        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            LoadScenes();

            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour.m_enableCalled && !behaviour.m_started && !behaviour.m_destroyed)
                {
                    behaviour.m_started = true;
                    object result = Call(behaviour, MessagesOf(behaviour).Start, null);
                    if (result is IEnumerator routine && behaviour.gameObject.activeInHierarchy)
                        StartCoroutine(behaviour, routine, null);
                }
            }

            while (Time.fixedDeltaTime > 0f && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + TimeEpsilon)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                SendToRunning(m => m.FixedUpdate);
                TriggerEvents.Step();
                Time.s_inFixedStep = false;
            }

            SendToRunning(m => m.Update);
            ResumeCoroutines();
            RunInvokes();
            UpdateAnimators();
            SendToRunning(m => m.LateUpdate);
            // OnGUI runs once per frame here. Unity calls it once for every GUI event, which means
            // at least a layout pass and a repaint pass each frame.
            SendToRunning(m => m.OnGUI);
            DestroyDue();
        }

        static void SendToRunning(Func<Messages, MethodInfo> message)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour.m_started && behaviour.m_enableCalled && !behaviour.m_destroyed)
                    Call(behaviour, message(MessagesOf(behaviour)), null);
            }
        }

        // The animators of the scripts' objects step their graphs (their clips' events reach the scripts), then
        // the scripts that take OnAnimatorMove are told.
        static void UpdateAnimators()
        {
            HashSet<Animator> evaluated = new HashSet<Animator>();
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (!behaviour.m_started || !behaviour.m_enableCalled || behaviour.m_destroyed)
                    continue;
                // Only an Animator that shares an object with a started, enabled script is stepped
                // here. Unity updates every enabled Animator in the scene whether or not a script
                // sits beside it.
                Animator animator = behaviour.GetComponent<Animator>();
                if ((object)animator == null || !animator.enabled)
                    continue;
                if (evaluated.Add(animator))
                    animator.Evaluate();
                MethodInfo onAnimatorMove = MessagesOf(behaviour).OnAnimatorMove;
                if (onAnimatorMove != null)
                    Call(behaviour, onAnimatorMove, null);
            }
        }

        static Messages MessagesOf(MonoBehaviour behaviour)
        {
            Type type = behaviour.GetType();
            if (!s_messages.TryGetValue(type, out Messages messages))
            {
                messages = new Messages
                {
                    Awake = FindMessage(type, "Awake"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    FixedUpdate = FindMessage(type, "FixedUpdate"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                    OnAnimatorMove = FindMessage(type, "OnAnimatorMove"),
                    OnGUI = FindMessage(type, "OnGUI")
                };
                s_messages[type] = messages;
            }
            return messages;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                        return method;
                }
            }
            return null;
        }

        static object Call(MonoBehaviour behaviour, MethodInfo method, object[] args)
        {
            if (method == null)
                return null;
            try
            {
                return method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.ToString());
        }

        internal static bool CallByName(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), methodName);
            if (method == null)
                return false;
            Call(behaviour, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_isAsset)
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            int index = s_roots.LastIndexOf(go);
            if (index >= 0)
                s_roots.RemoveAt(index);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (GameObject go in Subtree(root.transform))
                    yield return go;
            }
        }

        static IEnumerable<GameObject> Subtree(Transform node)
        {
            yield return node.gameObject;
            foreach (Transform child in node.m_children.ToArray())
            {
                foreach (GameObject go in Subtree(child))
                    yield return go;
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && !component.gameObject.m_isAsset)
            {
                s_behaviours.Add(behaviour);
                if (component.gameObject.activeInHierarchy)
                    AwakeAndEnable(behaviour);
            }
        }

        internal static void Register(GameObject go)
        {
            foreach (Component component in go.m_components)
            {
                if (component is MonoBehaviour behaviour)
                    s_behaviours.Add(behaviour);
            }
            foreach (Transform child in go.transform.m_children)
                Register(child.gameObject);
        }

        static void AwakeAndEnable(MonoBehaviour behaviour)
        {
            if (!behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                Call(behaviour, MessagesOf(behaviour).Awake, null);
            }
            if (behaviour.enabled && !behaviour.m_enableCalled && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.m_enableCalled = true;
                Call(behaviour, MessagesOf(behaviour).OnEnable, null);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (component is MonoBehaviour behaviour && !behaviour.m_destroyed)
                    AwakeAndEnable(behaviour);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.m_components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour, c => true);
                    if (behaviour.m_enableCalled)
                    {
                        behaviour.m_enableCalled = false;
                        Call(behaviour, MessagesOf(behaviour).OnDisable, null);
                    }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || !behaviour.m_awoken || !behaviour.gameObject.activeInHierarchy)
                return;
            if (behaviour.enabled && !behaviour.m_enableCalled)
            {
                behaviour.m_enableCalled = true;
                Call(behaviour, MessagesOf(behaviour).OnEnable, null);
            }
            else if (!behaviour.enabled && behaviour.m_enableCalled)
            {
                behaviour.m_enableCalled = false;
                Call(behaviour, MessagesOf(behaviour).OnDisable, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f)
                s_timedDestroy.Add(new KeyValuePair<double, Object>(Time.s_time + delay, obj));
            else if (!s_pendingDestroy.Contains(obj))
                s_pendingDestroy.Add(obj);
        }

        static void DestroyDue()
        {
            for (int i = 0; i < s_timedDestroy.Count; i++)
            {
                if (s_timedDestroy[i].Key <= Time.s_time + TimeEpsilon)
                {
                    s_pendingDestroy.Add(s_timedDestroy[i].Value);
                    s_timedDestroy.RemoveAt(i--);
                }
            }
            for (int i = 0; i < s_pendingDestroy.Count; i++)
            {
                if (s_pendingDestroy[i])
                    DestroyNow(s_pendingDestroy[i]);
            }
            s_pendingDestroy.Clear();
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                SendDestroy(go);
                go.transform.Unlink();
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Console.Error.WriteLine("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour, c => true);
                    if (behaviour.m_enableCalled)
                    {
                        behaviour.m_enableCalled = false;
                        Call(behaviour, MessagesOf(behaviour).OnDisable, null);
                    }
                    if (behaviour.m_awoken)
                        Call(behaviour, MessagesOf(behaviour).OnDestroy, null);
                }
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component component in go.m_components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.m_awoken && !behaviour.m_destroyed)
                    Call(behaviour, MessagesOf(behaviour).OnDestroy, null);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                SendDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_children)
                MarkDestroyed(child.gameObject);
            foreach (Component component in go.m_components)
            {
                if (component is MonoBehaviour behaviour)
                    StopCoroutines(behaviour, c => true);
                component.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        internal static AsyncOperation QueueSceneLoad(string name, bool additive)
        {
            SceneLoad load = new SceneLoad { name = name, additive = additive, operation = new AsyncOperation() };
            s_sceneLoads.Add(load);
            return load.operation;
        }

        static void LoadScenes()
        {
            while (s_sceneLoads.Count > 0)
            {
                SceneLoad load = s_sceneLoads[0];
                s_sceneLoads.RemoveAt(0);
                if (!load.additive)
                {
                    foreach (GameObject root in s_roots.ToArray())
                    {
                        if (!root.m_dontDestroyOnLoad && root)
                            DestroyNow(root);
                    }
                }
                AssetLoader.LoadScene(load.name);
                load.operation.m_isDone = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in s_coroutines)
            {
                if (coroutine.m_owner == (object)owner && !coroutine.m_done && match(coroutine))
                    coroutine.Stop();
            }
        }

        static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_done)
            {
                bool more;
                try
                {
                    more = coroutine.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    more = false;
                }
                if (!more || coroutine.m_done)
                {
                    coroutine.m_done = true;
                    Coroutine waiter = coroutine.m_waiter;
                    if (waiter != null && waiter.m_wait == coroutine && !waiter.m_done && Time.frameCount > waiter.m_stampFrame)
                        Step(waiter);
                    return;
                }
                object current = coroutine.m_routine.Current;
                coroutine.m_stampFrame = Time.frameCount;
                coroutine.m_wait = current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    coroutine.m_child = StartCoroutine(coroutine.m_owner, nested, null);
                    coroutine.m_wait = coroutine.m_child;
                    if (coroutine.m_child.m_done)
                        continue;
                    coroutine.m_child.m_waiter = coroutine;
                    return;
                }
                if (current is Coroutine other)
                {
                    if (other.m_done)
                        continue;
                    other.m_waiter = coroutine;
                }
                if (current is WaitForSeconds wait)
                    coroutine.m_resumeTime = Time.s_time + wait.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine coroutine)
        {
            if (coroutine.m_done || Time.frameCount <= coroutine.m_stampFrame)
                return false;
            object wait = coroutine.m_wait;
            if (wait is WaitForSeconds)
                return Time.s_time + TimeEpsilon >= coroutine.m_resumeTime;
            if (wait is Coroutine other)
                return other.m_done;
            if (wait is AsyncOperation operation)
                return operation.isDone;
            if (wait is CustomYieldInstruction custom)
            {
                try
                {
                    return !custom.keepWaiting;
                }
                catch (Exception e)
                {
                    LogException(e);
                    coroutine.m_done = true;
                    return false;
                }
            }
            // Any other yielded value, null included, resumes on a later frame after Update. In
            // Unity, WaitForFixedUpdate resumes after the next fixed step, and WaitForEndOfFrame
            // resumes at the end of the same frame.
            return true;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (Ready(coroutine))
                    Step(coroutine);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_invokes.Add(new InvokeTimer { owner = owner, methodName = methodName, time = Time.s_time + time, repeatRate = repeatRate });
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer timer in s_invokes.ToArray())
            {
                if (timer.owner.m_destroyed)
                {
                    s_invokes.Remove(timer);
                    continue;
                }
                if (timer.time > Time.s_time + TimeEpsilon)
                    continue;
                if (timer.repeatRate > 0f)
                    timer.time += timer.repeatRate;
                else
                    s_invokes.Remove(timer);
                if (!CallByName(timer.owner, timer.methodName, null))
                    Console.Error.WriteLine("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.methodName + " couldn't be called.");
            }
        }
    }
}
