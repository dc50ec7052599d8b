/*
 * Constant names for skill action configuration: two keys for action lists, one name for each
 * action kind (doaction, setstates, hit, loopaction, loophit), and the parameter names an action
 * can carry, such as delay, duration, anim and radius. Each string value is the exact text to
 * match.
 */
namespace VeldaVel.Skill
{
    /// 字符串定义
    public class StringDefine
    {
        /// 技能Action
        public const string SKILLACTIONS = "skillaction";
        /// <summary>
        /// A second list key, separate from SKILLACTIONS above.
        /// </summary>
        public const string ACTIONS = "actions";

        /// doaction
        public const string SKILLACTION_DOACTION = "doaction";
        /// setstates
        public const string SKILLACTION_SETSTATES = "setstates";
        /// hit
        public const string SKILLACTION_HIT = "hit";
        /// loopaction
        public const string SKILLACTION_LOOPACTION = "loopaction";
        /// loophit
        public const string SKILLACTION_LOOPHIT = "loophit";

        /// id
        public const string PARAM_ID = "id";
        /// desc
        public const string PARAM_DESC = "desc";
        /// delay延迟时间
        public const string PARAM_DELAY = "delay";
        /// duration
        public const string PARAM_DURATION = "duration";
        /// 动画名
        public const string PARAM_ANIM = "anim";
        /// state动作状态值
        public const string PARAM_STATE = "state";
        /// 击中特效施放时间
        public const string PARAM_HITOFFSET = "hitoffset";
        /// radius
        public const string PARAM_RADIUS = "radius";
        /// angel
        public const string PARAM_ANGEL = "angel";
        /// executeinterval执行时间
        public const string PARAM_EINTERVAL = "executeinterval";
    }
}
