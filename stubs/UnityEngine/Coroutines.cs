// Stand-in for the Unity engine: coroutines and the things a coroutine can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting()
        {
            return false;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone
        {
            get { return true; }
        }

        internal override bool KeepWaiting()
        {
            return !isDone;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Component owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        YieldInstruction wait;
        Coroutine waiter;
        double until;
        int frame;
        internal bool done;

        internal Coroutine(Component owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal override bool KeepWaiting()
        {
            return !done;
        }

        internal bool Ready
        {
            get { return !done && frame != Time.frameCount && Host.now >= until - 1e-6 && (wait == null || !wait.KeepWaiting()); }
        }

        internal void Step()
        {
            wait = null;
            until = 0;
            frame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = e.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                {
                    until = Host.now + ws.seconds;
                    return;
                }
                wait = y as YieldInstruction;
                Coroutine child = wait as Coroutine;
                if (child != null && !child.done)
                {
                    child.waiter = this;
                }
                return;
            }
            Stop();
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            stack.Clear();
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done && w.wait == this)
            {
                w.Step();
            }
        }
    }
}
