/*
 * Base task with no-op hooks. Real tasks override these, and one static instance can serve as the
 * prototype that Clone copies.
 */
namespace TaskList
{
    /// <summary>
    /// 用于生产task
    /// 一般来说可以定义一个task的静态实例来作为该类task的生产者
    /// </summary>
    public class ITask
    {
        public ITask() { }
        /// <summary>
        /// 克隆一个task
        /// </summary>
        /// <returns>task克隆对象</returns>
        public virtual ITask Clone()
        {
            return null;
        }
        public virtual bool IsOver()
        {
            // By default a task counts as finished, so a plain instance is never updated and is
            // dropped on the next pass.
            return true;
        }
        public virtual void Start()
        {

        }
        public virtual void Update()
        {

        }
    }
}
