/*
 * Defines the work units CoroutineDriver runs one at a time. execute supplies the coroutine, and
 * the task raises its own done flag with setOver, which the driver polls each frame before it
 * starts the next queued task. A task whose coroutine ends without calling setOver keeps the
 * driver waiting.
 */
using System.Collections;

namespace VeldaVel.Res
{
    public class BaseCoroutineTask
    {
        private bool _isOver = false;

        public bool isOver()
        {
            return _isOver;
        }

        protected void setOver()
        {
            _isOver = true;
        }

        protected void resetOver()
        {
            _isOver = false;
        }

        public virtual IEnumerator execute()
        {
            return null;
        }

        public delegate IEnumerator ExecuteDelegate();
    }

    public class DelegateCoroutineTask : BaseCoroutineTask
    {
        ExecuteDelegate _execute;

        public DelegateCoroutineTask(ExecuteDelegate exe)
        {
            _execute = exe;
        }

        public override IEnumerator execute()
        {
            // A null delegate starts nothing, so the task is marked over as soon as its coroutine
            // first runs.
            if (_execute != null)
            {
                // Yielding the started coroutine waits for the delegate's coroutine to finish
                // before setOver is reached.
                yield return CoroutineDriver.It.StartCoroutine(_execute());
            }

            setOver();
        }
    }

    public class Test1 : BaseCoroutineTask
    {
        public override IEnumerator execute()
        {
            UnityEngine.Debug.Log("1:" + UnityEngine.Time.time);
            yield return new UnityEngine.WaitForSeconds(1.0f);
            UnityEngine.Debug.Log("2:" + UnityEngine.Time.time);
            yield return new UnityEngine.WaitForSeconds(2.0f);
            // Reached after both waits, about three seconds after the task started.
            setOver();
        }
    }
}
