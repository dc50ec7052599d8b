/*
 * Player commands for the round-based core, and the first-in, first-out queue that holds them.
 * Each OperCmd subclass carries its parameters and, in Execute, calls the matching method on the
 * core passed in. The core pops and executes these commands one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class OperCmd
    {
        /// <summary>
        /// Set only by the melee and stay attack pushes; round commands leave it null.
        /// </summary>
        public string strType;
        /// <summary>
        /// The base Execute does nothing, so a plain OperCmd is consumed with no effect.
        /// </summary>
        public virtual void Execute(RoundAICoreControl aiCore)
        {
        }
    }

    public class OperTask_MeleeFlashAttack : OperCmd
    {
        #region"design specific param"  
        public object skillID;
        public GameChar cTarget;

        #endregion

        
        public override void Execute(RoundAICoreControl aiCore)
        {
        }
    }

    public class OperTask_MeleeAttack : OperCmd
    {
        #region"design specific param"
        public object skillID;
        public GameChar cTarget;
        #endregion

        public override void Execute(RoundAICoreControl aiCore)
        {
            // Sets the target and skill and enters the melee trace state; the core ignores a null
            // target.
            aiCore.MeleeAttackTarget(skillID, cTarget);
        }
    }


    public class OperTask_StayAttack : OperCmd
    {
        #region "Design Specific param"
        public object skillID;
        public GameChar cTarget;
        #endregion

        public override void Execute(RoundAICoreControl aiCore)
        {
            // Works like the melee command, but enters RAIState_AttackTarget instead.
            aiCore.StayAttackTarget(skillID, cTarget);
        }
    }

    public class OperTask_BeginRound : OperCmd
    {
        public override void Execute(RoundAICoreControl aiCore)
        {
            aiCore.BeginNewRound();
        }
    }

    public class OperTask_RoundEnd : OperCmd
    {
        public override void Execute(RoundAICoreControl aiCore)
        {
            aiCore.SetRoundEnd();
        }
    }

    public class COperCmdQueue
    {
        /// <summary>
        /// The front of the list is the next command to run.
        /// </summary>
        List<OperCmd> _listTasks = new List<OperCmd>();
        public void PushMeleeAttack(object skillID, GameChar cTarget)
        {
            OperTask_MeleeAttack attackTask = new OperTask_MeleeAttack();
            attackTask.strType = "meleeattack";
            attackTask.skillID = skillID;
            attackTask.cTarget = cTarget;

            _listTasks.Add(attackTask);
        }
        public void PushStayAttack(object skillID, GameChar cTarget)
        {
            OperTask_StayAttack attackTask = new OperTask_StayAttack();
            attackTask.strType = "stayattack";
            attackTask.skillID = skillID;
            attackTask.cTarget = cTarget;

            _listTasks.Add(attackTask);
        }

        public void PushBeginRound()
        {
            OperTask_BeginRound attackTask = new OperTask_BeginRound();

            _listTasks.Add(attackTask);
        }

        public void PushRoundEnd()
        {
            OperTask_RoundEnd attackTask = new OperTask_RoundEnd();

            _listTasks.Add(attackTask);
        }

        /// <summary>
        /// Takes from the front, so commands run in the order they were pushed; returns null when
        /// the queue is empty.
        /// </summary>
        public OperCmd PopCmd()
        {
            if (HasNewOper())
            {
                OperCmd cmd;
                cmd = _listTasks[0];
                _listTasks.RemoveAt(0);
                return cmd;
            }

            return null;
        }

        public bool HasNewOper()
        {
            if (_listTasks.Count > 0)
                return true;
            else
                return false;
        }
    }
}
