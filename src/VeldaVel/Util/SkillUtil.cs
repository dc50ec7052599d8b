/*
 * Takes a skill action from the shared object pool and calls spoInit on it, so a reused instance
 * starts reset.
 */
using UnityEngine;
using VeldaVel.Skill;
using VeldaVel.Struct;

namespace VeldaVel.Util
{
    public class SkillUtil
    {
        public static T CreateSkillAction<T>() where T : BaseSkillAction
        {
            T action = Singleton<Res.SimpleObjectPool>.It.Create<T>();
            action.spoInit();
            return action;
        }

    }
}
