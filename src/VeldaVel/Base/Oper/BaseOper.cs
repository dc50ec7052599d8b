/*
 * Base queued command that holds its kind and owner, and by default is always executable and does
 * nothing. Subclasses override both methods to gate the command and to act.
 */
namespace VeldaVel.Base.Oper
{
    public class BaseOper
    {
        enumOperType m_operType;

        protected GameChar m_owner;

        public BaseOper(enumOperType t, GameChar c)
        {
            m_operType = t;
            m_owner = c;
        }

        public virtual bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// 执行此条处理
        /// </summary>
        public virtual void Execute()
        { }
    }
}
