// Stand-in for the Unity engine: yield instructions (YieldInstruction, CustomYieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // The scheduler keeps a coroutine waiting while this is true.
        internal virtual bool KeepWaiting { get { return false; } }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        // What the routine waits for (see Host.Resume).
        internal object waitFor;
        internal int readyFrame;
        internal double resumeAt;
        internal bool endOfFrame;

        internal Coroutine() { }

        internal override bool KeepWaiting { get { return !finished; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : m_progress; } }

        internal override bool KeepWaiting { get { return !m_done; } }
    }
}
