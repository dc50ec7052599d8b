/*
 * A command that moves its owner to a stored target point through the core controller. It is held
 * back while the movement controller reports that the owner cannot move.
 */
using UnityEngine;

namespace VeldaVel.Base.Oper
{
    public class OperMoveTo : BaseOper
    {
        Vector3 m_vTar;

        public OperMoveTo(GameChar c)
            : base(enumOperType.oper_moveto, c)
        { }

        public void SetMoveTar(Vector3 vTar)
        {
            m_vTar = vTar;
        }

        public override bool CanExecute()
        {
            return !m_owner.GetMoveCtrl().IsCanNotMove();
        }

        public override void Execute()
        {
            this.m_owner.GetCoreCtrl().MoveTo(m_vTar);
        }
    }
}
