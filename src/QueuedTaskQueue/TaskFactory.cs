/*
 * Keeps one prototype task per type name and hands out clones of it on request. Registering
 * without a name uses the task's own GetName value as the key.
 */
using System.Collections.Generic;


namespace QueuedTaskQueue
{
    /// <summary>
    /// 用来生成task的工厂
    /// </summary>
    public class TaskFactory
    {
        private Dictionary<string, ITask> _dictTaskCreator = new Dictionary<string, ITask>();

        public TaskFactory()
        {
        }
        /// <summary>
        /// 直接指定task来源
        /// </summary>
        /// <param name="strTaskType">task的类型名称</param>
        /// <param name="task">task本身，作为该类型task的生产者</param>
        public void RegisterCreator(string strTaskType, ITask task)
        {
            // A second registration under the same name replaces the earlier prototype.
            _dictTaskCreator[strTaskType] = task;
        }

        /// <summary>
        /// 指定task
        /// </summary>
        /// <param name="task">task来源</param>
        public void RegisterCreator(ITask task)
        {
            RegisterCreator(task.GetName(), task);
        }
        /// <summary>
        /// 创建一个task，如果名字没有注册则返回null
        /// </summary>
        /// <param name="strTaskType"></param>
        /// <returns></returns>
        public ITask CreateTask(string strTaskType)
        {
            ITask task = null;
            // A null name makes the Dictionary throw ArgumentNullException. An unregistered name
            // returns null, and so does a name registered with a null task.
            if (_dictTaskCreator.TryGetValue(strTaskType, out task))
            {
                if (null == task)
                    return null;
                // Callers get the prototype's Clone result, never the registered instance itself.
                return task.Clone();
            }
            return null;
        }
    }
}
