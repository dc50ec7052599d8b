/*
 * Runs queued tasks one at a time in insertion order. AddTask only enqueues, and nothing runs
 * until TryStart starts the first task. After that, Update drives the current task and moves on to
 * the next one whenever it finishes.
 */
using System.Collections.Generic;

namespace QueuedTaskQueue
{
    /// <summary>
    /// 带排队功能的任务序列，前一个任务没有完成，新添加的任务会排队等待
    /// </summary>
    public class TaskQueue
    {
        private ITask _curTask = null;
        private List<ITask> _listTasks = new List<ITask>();
        public void Reset()
        {
            _listTasks.Clear();
            _curTask = null;
        }
        public void AddTask(ITask task)
        {
            string name = task.GetName();
            // Tasks with a null or empty name are always enqueued. A named task is dropped if a
            // waiting task already has that name, but the running task is not checked.
            if (!string.IsNullOrEmpty(name))
            {
                foreach (ITask queued in _listTasks)
                {
                    if (queued.GetName() == name)
                        return;
                }
            }
            _listTasks.Add(task);
        }
        public void Update()
        {
            if (null == _curTask)
                return;

            _curTask.Update();
            // The loop starts and updates each next task in the same call, so tasks that finish at
            // once can all complete within one Update.
            while (_curTask.IsOver())
            {
                StartNextTask();
                if (_curTask == null)
                    break;
                _curTask.Update();
            }
        }
        private void StartNextTask()
        {
            if (_listTasks.Count == 0)
            {
                _curTask = null;
                return;
            }
            _curTask = _listTasks[0];
            // The task is removed from the waiting list before Start, so a task queued during its
            // own Start lands behind the rest.
            _listTasks.Remove(_curTask);
            _curTask.Start();
        }
        /// <summary>
        /// 队列会就绪
        /// </summary>
        public void TryStart()
        {
            // Calling TryStart again while a task is running does nothing.
            if (null != _curTask)
                return;
            StartNextTask();
            Update();
        }
        public bool IsOver()
        {
            if (null == _curTask)
                return true;
            return false;
        }
    }    
}
