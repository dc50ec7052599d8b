/*
 * Runs queued BaseCoroutineTasks strictly one after another on this MonoBehaviour. Each Update
 * clears the current task once it reports over, then starts the next queued one in the same call,
 * so at most one task runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.Res
{
    public class CoroutineDriver : MonoBehaviour
    {
        public static CoroutineDriver It = null;

        BaseCoroutineTask _task;

        private Queue<BaseCoroutineTask> _tasks = new Queue<BaseCoroutineTask>();

        public void Start()
        {
            // It stays null until Start runs, so earlier callers cannot reach the driver.
            It = this;
        }

        public void Update()
        {
            CheckTaskOver();
        }

        public void AddTask(BaseCoroutineTask task)
        {
            _tasks.Enqueue(task);
        }

        private void CheckTaskOver()
        {
            if (_task != null && _task.isOver())
            {
                _task = null;
            }
            if (_task == null)
            {
                BeginNextTask();
            }
        }

        private void BeginNextTask()
        {
            if (_tasks.Count == 0)
            {
                return;
            }
            _task = _tasks.Dequeue();
            StartCoroutine(_task.execute());
        }
    }
}
