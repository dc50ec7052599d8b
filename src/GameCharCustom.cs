/*
 * Chooses how a character's core control is set up from one enum value. GameChar_InitCoreControl
 * maps each of the four values to the matching GameChar init method, and any other value leaves
 * the core unchanged. Like those methods, it needs GameChar.Init to have run first.
 */
using UnityEngine;
using Game.CharState;
using VeldaVel.Base.Effect;
using VeldaVel.Base.Oper;
using VeldaVel.Events;
using VeldaVel.Manager;
using VeldaVel.Skill;
using VeldaVel.Sound;
using VeldaVel.Base.AI;
using VeldaVel.Char;
using VeldaVel.Util;
using VeldaVel;

public class GameCharCustom
{

    // 根据类型 初始化的角色的一切逻辑
    public enum enumCharCustomType
    {
        // 根据不同的需求，改变主角的各种AI 为了一些特殊的目的 一些扭曲的必须的办法等等
        CharCustomType_ARPG_AI,     // 作为一个ARPG的AI
        CharCustomType_ARPG_Role,   // 作为主角的功能 会解释特定消息 通知到独立的AI事件
        CharCustomType_RRPG,        // 作为回合的玩家AI角色 手动的角色开始出发
        CharCustomType_RRPG_AI,     // 作为回合的AI角色 主动触发的角色
    }

    /// <summary>
    /// CharCustomType_RRPG and CharCustomType_RRPG_AI lead to init methods with identical bodies.
    /// </summary>
    public static void GameChar_InitCoreControl(enumCharCustomType t, GameChar c)
    {
        switch (t)
        {
            case enumCharCustomType.CharCustomType_ARPG_AI:
                c.GameChar_ARPG_InitAI();
                break;
            case enumCharCustomType.CharCustomType_ARPG_Role:
                c.GameChar_InitRole();
                break;
            case enumCharCustomType.CharCustomType_RRPG:
                c.GameChar_RRPG_Init();
                break;

            case enumCharCustomType.CharCustomType_RRPG_AI:
                c.GameChar_RRPGAI_Init();
                break;

        }
    }
}
