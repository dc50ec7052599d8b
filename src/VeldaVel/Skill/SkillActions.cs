/*
 * Skill actions that Skill runs through Start, OnEnd and OnBreak. SkillAction_JumpToTarget jumps
 * the caster toward a target but lands short of it by the caster's attack range plus the target's
 * body range. The two line actions draw a line effect from the caster to a target, with optional
 * looping head and tail effects that are ended on either OnEnd or OnBreak. Their loop IDs use -1
 * for none and are reset in spoInit, while spoCleanup drops the target reference.
 */
using System;
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.Manager;
using VeldaVel.Util;

namespace VeldaVel.Skill
{
    //-------------------------------------
    // 跳到某目标
    //-------------------------------------
    public class SkillAction_JumpToTarget : BaseSkillAction
    {
        public float fTime;
        /// <summary>
        /// Passed to JumpTo as its height argument, with fTime as the last argument.
        /// </summary>
        public float fJumpHeight;
        public GameChar cTarget;

        public override void spoCleanup()
        {
            // The target reference is dropped before the base cleanup runs.
            cTarget = null;
            base.spoCleanup();
        }

        // 技能第一个逻辑开始 技能派生类实现技能主动作内容
        public override void Start( Skill skill )
        {
            GameChar ownerChar = skill.GetChar();

            // With no target, nothing happens.
            if( cTarget == null) {
                return;
            }
            // Distance is measured between root positions; when the two are equal, the direction
            // stays zero, but the range check below returns first for ranges that are not
            // negative.
            Vector3 vDir = cTarget.transform.position - ownerChar.transform.position;
            float fDist = vDir.magnitude;
            vDir.Normalize();

            Vector3 vTagetPos = cTarget.transform.position;

            // 参考服务器开始计算
            if (fDist <= ownerChar.GetCharOwner().GetAttackRange() + cTarget.GetCharOwner().GetBodyRange())
            {
                // Already within reach, so there is no jump. With attack range 2 and body range
                // 0.5, a distance of 2.3 is at most 2.5 and returns here. Both characters need an
                // owner for these range calls.
                return;
            }

            // 由角色的攻击距离+对面的身体距离做为计算点
            vTagetPos = vTagetPos - vDir * (ownerChar.GetCharOwner().GetAttackRange() + cTarget.GetCharOwner().GetBodyRange());

            // For a distance of 10 with the same ranges, the landing point is 7.5 along the
            // direction, 2.5 short of the target.
            ownerChar.GetMoveCtrl().JumpTo( vTagetPos, fJumpHeight, fTime );
        }

    }

    // 画线特效，指定发射点，目的角色，指定发射点，特效名
    public class SkillAction_LineEffect : BaseSkillAction
    {
        public GameChar cTarget;
        public string srcPoint = string.Empty;  // 默认值
        public string lineEffect = string.Empty;
        public string lineHead = string.Empty;
        public string lineTail = string.Empty;
        public string dstPoint = string.Empty;  // 默认值
        /// <summary>
        /// Reset to 0.5 by spoInit whenever the action is initialized again.
        /// </summary>
        public float fTime = 0.5f;

        // 通常遇到这些特殊的需求需要在内部控制到LoopEffect所以需要引用到他们的控制器
        int iEffectHead = -1;
        /// <summary>
        /// Tail loop ID, played on the target; -1 means none is running.
        /// </summary>
        int iEffectTail = -1;

        public override void spoInit()
        {
            // A reused instance starts without effect IDs from an earlier use.
            this.fTime = 0.5f;
            iEffectHead = -1;
            iEffectTail = -1;
            base.spoInit();
        }

        public override void spoCleanup()
        {
            cTarget = null;
            base.spoCleanup();
        }

        // 技能第一个逻辑开始 技能派生类实现技能主动作内容
        public override void Start( Skill skill )
        {
            ShowLine( skill );
        }

        protected void ShowLine( Skill skill )
        {
            // Without a target, nothing is played and both IDs stay -1, so EndEffect later does
            // nothing.
            if( cTarget == null ) {
                return;
            }
            EffectController effectCtrl = skill.GetChar().GetEffectCtrl();

            if( !string.IsNullOrEmpty( lineHead ) ) {
                // The head loops on the caster at srcPoint, and the tail loops on the target at
                // dstPoint.
                iEffectHead = effectCtrl.PlayLoopEffect( lineHead, srcPoint );
            }

            if( !string.IsNullOrEmpty( lineTail ) ) {
                iEffectTail = cTarget.GetEffectCtrl().PlayLoopEffect( lineTail, dstPoint );
            }

            // The line itself lasts fTime and is not tracked, so EndEffect does not end it.
            effectCtrl.PlayLineEffect( lineEffect, srcPoint, cTarget, dstPoint, fTime );
        }

        public override void OnEnd( Skill skill )
        {
            // OnEnd and OnBreak share the same cleanup, so an interrupted skill removes its loops
            // too.
            EndEffect( skill );
        }

        public override void OnBreak( Skill skill )
        {
            EndEffect( skill );
        }

        void EndEffect( Skill skill )
        {
            GameChar ownerChar = skill.GetChar();
            // Each ID is reset after ending, so a second call cannot end the same loop twice.
            if( iEffectHead != -1 ) {
                ownerChar.GetEffectCtrl().EndLoopEffect( iEffectHead );
                iEffectHead = -1;
            }

            // The tail is ended only while the target is still set; otherwise its ID is kept.
            if( cTarget != null && iEffectTail != -1 ) {
                cTarget.GetEffectCtrl().EndLoopEffect( iEffectTail );
                iEffectTail = -1;
            }
        }
    }

    // 画线特效，指定发射点，目的点（角色加偏移/锁死鼠标点击点），指定发射点，特效名
    // 遇到障碍物或地形会停下来
    public class SkillAction_LineMissEffect : BaseSkillAction
    {
        public GameChar cTarget;
        public string srcPoint = string.Empty;  // 默认值
        public string lineEffect = string.Empty;
        public string lineHead = string.Empty;
        public string lineTail = string.Empty;
        public string dstPoint = string.Empty;  // 默认值
        public float fTime = 0.5f;
        /// <summary>
        /// Extends the line past the target point along the caster-to-target direction before the
        /// ray test.
        /// </summary>
        public float fExtDist = 0.0f;

        // 通常遇到这些特殊的需求需要在内部控制到LoopEffect所以需要引用到他们的控制器
        int iEffectHead = -1;
        int iEffectTail = -1;

        public override void spoInit()
        {
            this.fTime = 0.5f;
            iEffectHead = -1;
            iEffectTail = -1;
            base.spoInit();
        }

        public override void spoCleanup()
        {
            cTarget = null;
            base.spoCleanup();
        }

        // 技能第一个逻辑开始 技能派生类实现技能主动作内容
        public override void Start( Skill skill )
        {
            ShowLine( skill );
        }

        protected void ShowLine( Skill skill )
        {
            if( cTarget == null ) {
                return;
            }
            // Positions come from named nodes on the caster and the target.
            Vector3 start = CharUtil.CharGetNodePos( skill.GetChar(), this.srcPoint );
            Vector3 end = CharUtil.CharGetNodePos( cTarget, this.dstPoint );

            Vector3 dir = end;
            dir -= start;
            // Equal start and end give a zero direction, so no extension is added.
            dir.Normalize();

            // With start (0,0,0), end (0,0,10) and fExtDist 2, the point becomes (0,0,12) before
            // Pick.RayCast between start and that point gives the end actually used.
            end += dir * fExtDist;
            end = Pick.RayCast( start, end );

            EffectController effectCtrl = skill.GetChar().GetEffectCtrl();

            if( !string.IsNullOrEmpty( lineHead ) ) {
                iEffectHead = effectCtrl.PlayLoopEffect( lineHead, srcPoint );
            }

            if( !string.IsNullOrEmpty( lineTail ) ) {
                // The tail is placed at the resulting world point, but it is still played and
                // later ended through the target's effect controller.
                iEffectTail = cTarget.GetEffectCtrl().PlayLoopEffect( lineTail, end, -1, 1 );
            }

            // The line runs to the computed point rather than to the target character, so it
            // follows neither character afterwards.
            effectCtrl.PlayLineEffect( lineEffect, srcPoint, end, fTime, -1 );
        }

        public override void OnEnd( Skill skill )
        {
            EndEffect( skill );
        }

        public override void OnBreak( Skill skill )
        {
            EndEffect( skill );
        }

        void EndEffect( Skill skill )
        {
            GameChar ownerChar = skill.GetChar();
            if( iEffectHead != -1 ) {
                ownerChar.GetEffectCtrl().EndLoopEffect( iEffectHead );
                iEffectHead = -1;
            }

            // As in SkillAction_LineEffect, the tail is ended only while the target is still set.
            if( cTarget != null && iEffectTail != -1 ) {
                cTarget.GetEffectCtrl().EndLoopEffect( iEffectTail );
                iEffectTail = -1;
            }
        }
    }
}
