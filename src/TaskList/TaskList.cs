/*
 * Updates a loose group of tasks together with no ordering between them, and drops each task once
 * it reports it is over.
 */
using System;
using System.Collections.Generic;

namespace TaskList
{
    /// <summary>
    /// 只是完成一组task
    /// 没有序列概念
    /// 各task都由外界循环访问
    /// </summary>
    public class TaskList
    {
        private List<ITask> _listTasks = new List<ITask>();
        public void Reset()
        {
            _listTasks.Clear();
        }
        public void AddTask(ITask task)
        {
            _listTasks.Add(task);
        }
        public void Update()
        {
            if (0 == _listTasks.Count)
                return;
            // Iterating over a snapshot lets tasks add or remove tasks during Update. A task added
            // mid-pass is first updated on the next call.
            ITask[] tasks = _listTasks.ToArray();
            foreach (ITask task in tasks)
            {
                if (task.IsOver())
                    continue;
                task.Update();
            }

            // The index only advances when nothing is removed, so no element is skipped. Finished
            // tasks are removed even if they were added during this pass.
            for (int i = 0; i < _listTasks.Count;)
            {
                ITask task = _listTasks[i];
                if (task.IsOver())
                {
                    _listTasks.RemoveAt(i);
                    continue;
                }
                ++i;
            }
        }

    }
}
