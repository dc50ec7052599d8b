/*
 * Move state that the core enters before it passes a destination to MoveTo. On each frame it
 * checks the move controller and switches to the core's idle state as soon as movement has
 * stopped.
 */
using UnityEngine;
using Game;
using VeldaVel.Skill;

namespace VeldaVel.Base.AI
{
    public class AIStateMoveTo : ABaseAIState
    {

        #region implemented interfaces
        public AIStateMoveTo() : base() { }
        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
        }

        public override void OnLeave()
        {
        }

        public override void Update()
        {
            if (!aiCore.GetMoveCtrl().IsMoving())
            {
                aiCore.ChangeState(aiCore.GetIdleState());
            }
        }
        #endregion

        /// <summary>
        /// The core calls this right after ChangeState, so the destination is set after OnEnter has
        /// run.
        /// </summary>
        public void MoveTo(Vector3 vPos)
        {
            aiCore.GetMoveCtrl().MoveTo(vPos);
        }

        /// <summary>
        /// Scans 10 units around the owner, skips the owner itself and any non-enemy, and keeps the
        /// closest by full 3D distance; returns null when none qualifies. For enemies at 7 and 4
        /// units, the first sets fMinDist to 7 and the second replaces it with 4.
        /// </summary>
        private GameChar SearchEnemyNearest()
        {
            GameChar[] targetsInRange = VeldaVel.Util.SearchTarget.SearchTargets(aiCore.GetOwner().transform.position, 10.0f);
            GameChar retEnemy = null;
	        float fMinDist = 0.0f;
	        for (int i = 0; i < targetsInRange.Length; i++)
	        {
                if (targetsInRange[i] == aiCore.GetOwner())
                    continue;

                if (!aiCore.GetOwner().GetFightCtrl().IsEnemy(targetsInRange[i].GetFightCtrl()))
                    continue;

                if (retEnemy == null)
                {
                    retEnemy = targetsInRange[i];
                    Vector3 vDistVector = retEnemy.transform.position - aiCore.GetOwner().transform.position;
				    fMinDist = vDistVector.magnitude;
                }
                else
                {
                    float dist = (targetsInRange[i].transform.position - aiCore.GetOwner().transform.position).magnitude;
				    if (dist < fMinDist)
				    {
                        retEnemy = targetsInRange[i];
					    fMinDist = dist;
				    }
			    }
            }

            return retEnemy;
        }
    }
}
