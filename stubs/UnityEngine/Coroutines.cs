// Stand-in for the Unity engine: coroutines and the things a coroutine can wait for.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal readonly Component owner;
        readonly IEnumerator routine;
        Coroutine wait;
        Coroutine waiter;
        double until;
        int frame;
        internal bool done;

        internal Coroutine(Component owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return !done && frame != Time.frameCount && Host.now >= until - 1e-6 && (wait == null || wait.done); }
        }

        internal void Step()
        {
            wait = null;
            until = 0;
            frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            // A WaitForSeconds waits its time, a Coroutine until it ends, anything else one frame.
            WaitForSeconds ws = routine.Current as WaitForSeconds;
            if (ws != null)
            {
                until = Host.now + ws.seconds;
            }
            wait = routine.Current as Coroutine;
            if (wait != null && !wait.done)
            {
                wait.waiter = this;
            }
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done && w.wait == this)
            {
                w.Step();
            }
        }
    }
}
