// Stand-in for Unity's engine (UnityEngine.dll): coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits while keepWaiting is true: the coroutine runs it as a nested enumerator.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeTime;
        internal int lastStep = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool IsReady
        {
            get
            {
                if (done)
                    return false;
                switch (waitingFor)
                {
                    case WaitForSeconds _: return Time.time >= resumeTime;
                    case Coroutine c: return c.done;
                    case AsyncOperation op: return op.isDone;
                    // Every other yielded object, null included, counts as ready at the
                    // coroutine's step in the next frame. Unity instead resumes WaitForEndOfFrame
                    // at the end of the same frame, and WaitForFixedUpdate after the next fixed
                    // update.
                    default: return true;
                }
            }
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        /// <summary>Runs the routine on to its next yield that waits; a nested enumerator is run first.</summary>
        internal void Step()
        {
            lastStep = Engine.frame;
            waitingFor = null;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    return;
                }
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                if (current is WaitForSeconds wait)
                    resumeTime = Time.time + wait.seconds;
                return;
            }
        }
    }
}
