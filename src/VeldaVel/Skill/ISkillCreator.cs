/*
 * Base classes for building a Skill from a controller and arguments; both default CreateSkill
 * methods return null until overridden.
 */
using UnityEngine;

namespace VeldaVel.Skill
{
    /// 技能生成器
    public class ISkillCreator
    {
        /// 创建技能
        public virtual Skill CreateSkill( SkillController ctrl, object[] args )
        {
            return null;
        }
    }

    /// 技能工厂生成器
    public class ISkillFactory
    {
        /// 创建技能
        public virtual Skill CreateSkill( SkillController ctrl, object[] args )
        {
            return null;
        }
    }
}
