/*
 * Runs queued idle tasks within a time budget per frame, measured in milliseconds. ProcessOneStep
 * executes tasks in order until the budget is spent. Any task whose IsOver is still false after
 * Execute goes back to the end of the queue on the next step. IdleTask itself does nothing and is
 * over after one run.
 */
using System;
using UnityEngine;

namespace VeldaVel.Res
{
    public class IdleTask
    {
        public virtual bool IsOver()
        {
            return true;
        }

        public virtual void Execute()
        {

        }
    }

    public class IdleTaskMgr
    {
        /// <summary>
        /// Default budget in milliseconds, as measured by Environment.TickCount.
        /// </summary>
        private const int nDefaultCost = 10;

        public void SetTotalCost(int nCost)
        {
            _nTotalCost = nCost;
        }

        public void RestoreTotalCost()
        {
            _nTotalCost = nDefaultCost;
        }

        private static IdleTaskMgr _instance;
        public static IdleTaskMgr It
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IdleTaskMgr();
                }
                return _instance;
            }
        }

        private int _nTotalCost = nDefaultCost;
        private bool _bLog = false;

        private System.Collections.Generic.Queue<IdleTask> _tasks = new System.Collections.Generic.Queue<IdleTask>();
        private System.Collections.Generic.List<IdleTask> _notOver = new System.Collections.Generic.List<IdleTask>();

        public bool IsEmpty()
        {
            return _tasks.Count == 0;
        }

        public void AddTask(IdleTask task)
        {
            _tasks.Enqueue(task);
        }

        public void ProcessOneStep()
        {
            int i;
            // Unfinished tasks go behind whatever is already queued, including tasks added since
            // the last step.
            if (_notOver.Count > 0)
            {
                for (i = 0; i < _notOver.Count; i++)
                {
                    _tasks.Enqueue(_notOver[i]);
                }
                _notOver.Clear();
            }
            int iStart = System.Environment.TickCount;
            while (_tasks.Count > 0)
            {
                IdleTask task = _tasks.Dequeue();
                try
                {
                    int nIn = System.Environment.TickCount;
                    task.Execute();
                    if (task.IsOver() == false)
                    {
                        // Kept aside for the next step rather than queued again now, so this loop
                        // cannot keep spinning on the same task.
                        _notOver.Add(task);
                    }
                    if (_bLog)
                    {
                        int nTaskCost = System.Environment.TickCount - nIn;
                        UnityEngine.Debug.Log("Execute Task,Cost:" + nTaskCost);
                    }
                }
                catch (Exception ex)
                {
                    // A task that throws is logged and dropped, not retried.
                    Debug.LogError(ex);
                }
                // Checked after each task, so at least one task runs per step even if that task
                // alone takes longer than the budget.
                if (System.Environment.TickCount - iStart > _nTotalCost)
                {
                    if (_bLog)
                    {
                        UnityEngine.Debug.Log("totalCost reach,delay others:" + _tasks.Count);
                    }
                    break;
                }
            }
        }
    }
}
