/*
 * Special character conditions such as immobility, freezing, being raised by an attack, or stun.
 */
using UnityEngine;

//状态的用途：描述角色的某种特殊表现，如：眩晕、晕眩等

namespace Game
{
    namespace CharState
    {
        /// <summary>
        /// 角色状态定义
        /// </summary>
        public enum enumCharState
        {
            CharState_CanNotMove,
            CharState_CanNotCharStartInitiativeSkill,
            CharState_BeAttackFreeze,
            CharState_BeAttackRaise,
            CharState_Freeze,
            CharState_Stun,
            /// <summary>
            /// Last member, so its value 6 counts the states above it.
            /// </summary>
            CharState_Max
        };
    }
}
