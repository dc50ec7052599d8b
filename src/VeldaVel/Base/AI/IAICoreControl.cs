namespace VeldaVel.Base.AI
{
    /// <summary>
    /// Base for AI cores; the AI states reach their core through these members, so the real-time
    /// states work under either core. They do nothing here and take effect only in an override.
    /// </summary>
    public class IAICoreControl : CoreControl
    {
        public IAICoreControl()
        {
        }

        public virtual void ChangeState(AIState.enumAIState aiIn)
        {
        }

        public virtual GameChar GetOwner() { return null; }
        public virtual AnimController GetAnimCtrl() { return null; }
        public virtual MoveController GetMoveCtrl() { return null; }
        public virtual FightController GetFightController() { return null; }
        public virtual VeldaVel.Skill.SkillController GetSkillCtrl() { return null; }
        public virtual GameChar GetAttackTarget() { return null; }
        public virtual AIState.enumAIState GetIdleState() { return AIState.enumAIState.AIState_Idle; }
        public virtual bool IsInAttackRange(GameChar charTarget) { return false; }
        public virtual void SetTraceTimeOut(float fTimeOut) { }
        public virtual void TraceCurTarget() { }
        public virtual void AttackCurTarget() { }
        public virtual void BackToNormal() { }
    }
}
