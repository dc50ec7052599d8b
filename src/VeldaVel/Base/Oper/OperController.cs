/*
 * Holds at most one pending command for its owner and runs it as soon as it can execute. It tries
 * once when the command is queued and again on each Update. A newer MoveTo replaces any command
 * still waiting.
 */
using UnityEngine;

namespace VeldaVel.Base.Oper
{
    /// <summary>
    /// 执行玩家动作
    /// </summary>
    public class OperController
    {
        //从属
        GameChar m_charOwner;

        BaseOper m_operQueued;

        public OperController()
        { }


        public void Init(GameChar charIn)
        {
            m_charOwner = charIn;
        }


        public void MoveTo(Vector3 vTar)
        {
            OperMoveTo oper = OperFactory.CreateOper(enumOperType.oper_moveto, m_charOwner) as OperMoveTo;
            m_operQueued = oper;
            oper.SetMoveTar(vTar);

            //-- 即时执行一次
            TryExecuteOperQueued();
        }

        //每帧更新
        public void Update()
        {
            TryExecuteOperQueued();
        }

        //即时执行队列
        void TryExecuteOperQueued()
        {
            //-- 队列无
            if (m_operQueued == null)
            {
                return;
            }

            if (m_operQueued.CanExecute())
            {
                m_operQueued.Execute();
                // The command is cleared only after Execute, so one that cannot run yet stays
                // queued for a retry next frame.
                m_operQueued = null;
            }
        }
    }
}
