/*
 * Base class for queued tasks, with defaults that do nothing: Clone gives null and IsOver is true
 * at once, so a task that overrides nothing finishes immediately, and GetName is empty.
 */
using System.Xml;

namespace QueuedTaskQueue
{
    /// 任务接口
    public class ITask
    {
        /// Clone
        public virtual ITask Clone()
        {
            return null;
        }

        /// 结束
        public virtual bool IsOver()
        {
            return true;
        }

        /// 开始
        public virtual void Start()
        {
        }

        /// 更新
        public virtual void Update()
        {
        }

        /// 读取信息
        public virtual void LoadFromXml( XmlNode node )
        {
        }

        /// 获取任务的名字
        /// 如果任务的名字是空,将不判断是否已经在任务队列中
        public virtual string GetName()
        {
            return string.Empty;
        }
    }
}
