// Stand-in for UniRx's main-thread dispatcher: a hidden MonoBehaviour whose Update runs the work queued for the main thread.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        sealed class Work
        {
            public int frame;
            public float dueTime;
            public Action action;
            public BooleanDisposable cancel;
        }

        static MainThreadDispatcher s_instance;
        readonly List<Work> m_queue = new List<Work>();

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<MainThreadDispatcher>();
                }
                return s_instance;
            }
        }

        // Runs the action on the first frame after this one once the game time has advanced by the delay.
        internal IDisposable Enqueue(float delay, Action action)
        {
            Work work = new Work { frame = Time.frameCount, dueTime = Time.time + Math.Max(0f, delay), action = action, cancel = new BooleanDisposable() };
            m_queue.Add(work);
            return work.cancel;
        }

        void Update()
        {
            foreach (Work work in m_queue.ToArray())
            {
                if (work.frame >= Time.frameCount || work.dueTime > Time.time)
                    continue;
                m_queue.Remove(work);
                if (!work.cancel.IsDisposed)
                    work.action();
            }
        }
    }

    public static class Scheduler
    {
        public static readonly MainThreadScheduler MainThread = new MainThreadScheduler();
    }

    public sealed class MainThreadScheduler
    {
        internal MainThreadScheduler() { }

        public IDisposable Schedule(TimeSpan dueTime, Action action)
        {
            return MainThreadDispatcher.Instance.Enqueue((float)dueTime.TotalSeconds, action);
        }
    }
}
