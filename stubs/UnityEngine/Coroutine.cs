// Stand-in for UnityEngine.Coroutine and the yield instructions a coroutine waits on; PlayerLoop resumes them.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal object m_wait;
        internal double m_resumeTime;
        internal bool m_done;
        internal Coroutine m_child;
        internal Coroutine m_waiter;
        internal int m_stampFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
        }

        internal void Stop()
        {
            m_done = true;
            if (m_child != null)
                m_child.Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also has progress, priority, allowSceneActivation and a completed
    /// event; here only isDone exists.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public virtual bool isDone
        {
            get { return m_isDone; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset
        {
            get { return m_asset; }
        }
    }

    // As on a device, a bundle's asynchronous load is done from the next frame on.
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        internal int m_frame = Time.frameCount;

        public Object asset
        {
            get { return m_asset; }
        }

        public override bool isDone
        {
            get { return m_isDone && Time.frameCount > m_frame; }
        }
    }
}
