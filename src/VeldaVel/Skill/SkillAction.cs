/*
 * Defines the timed actions a Skill runs. Each action has a delay from the cast, a duration (zero
 * means a one-shot finished in Start) and an elapsed time that the base Execute advances. Actions
 * are pooled, so spoInit resets delay, duration and elapsed time, and subclasses reset their own
 * fields before calling it. The concrete actions play a clip on the caster or a target, hit
 * enemies in a fan around an offset point, report a hit to the caster's owner, or play a one-shot
 * sound. Others hold a looping animation, effect or sound for their duration and release it on end
 * or break.
 */
using System;
using VeldaVel.Base.Effect;
using VeldaVel.Res;
using UnityEngine;
using VeldaVel.Sound;

namespace VeldaVel.Skill
{
    public class BaseSkillAction : SimplePoolObj
    {
        //相对技能释放的延迟
        public float m_fDelay = 0f;
        //持续时间
        public float m_fDuration = 0f;

        //当前执行的时间
        public float m_fExecuted = 0f;

        public BaseSkillAction()
        {
        }


        /// <summary>
        /// 此action是否为过程动作
        /// </summary>
        /// <returns></returns>
        public bool IsDurationAction()
        {
            // A nonzero duration makes Skill keep the action running and call Execute each frame
            // until IsOver.
            return m_fDuration != 0;
        }

        public bool IsOver()
        {
            // Example: with the base Execute, duration 2 with 0.5 s frames is over after the
            // fourth Execute.
            return m_fExecuted >= m_fDuration;
        }

        public override void spoInit()
        {
            m_fDelay = 0.0f;
            m_fDuration = 0.0f;
            m_fExecuted = 0.0f;
            base.spoInit();
        }

        public override void spoCleanup()
        {           
        }

        public virtual void Start(Skill skill) { }

        public virtual void Execute(Skill skill) { m_fExecuted += Time.deltaTime; }

        public virtual void OnEnd(Skill skill) { }

        public virtual void OnBreak(Skill skill) { }
    }

    //空动作
    public class SkillAction_Null : BaseSkillAction
    {
        public SkillAction_Null()
        { }

        public override void Start(Skill skill)
        {
        }
    }


    //播放普通动作
    public class SkillAction_DoAction : BaseSkillAction
    {
        public string m_strAnim;
        public float m_fTime = 0f;

        public SkillAction_DoAction()
        { }

        public override void spoInit()
        {
            m_fTime = 0f;
            base.spoInit();
        }

        public override void Start(Skill skill)
        {
            GameChar cChar = skill.GetChar();
            cChar.GetAnimCtrl().PlayAnim(m_strAnim, m_fTime);
        }
    }

    public class SkillAction_TargetDoAction : BaseSkillAction
    {
        public GameChar cTarget;
        public string m_strAnim;
        public float m_fTime = 0f;

        public SkillAction_TargetDoAction()
        { }

        public override void spoInit()
        {
            m_fTime = 0f;
            base.spoInit();
        }

        public override void spoCleanup()
        {
            // The target is released on return to the pool, so the pooled action no longer
            // references the character.
            cTarget = null;
            base.spoCleanup();
        }

        public override void Start(Skill skill)
        {
            if (cTarget == null)
                return;

            GameChar cChar = cTarget;
            cChar.GetAnimCtrl().PlayAnim(m_strAnim, m_fTime);
        }
    }

    //普通伤害
    public class SkillAction_DoHit : BaseSkillAction
    {
        //相对于角色的命中偏移
        public Vector3 m_vHitOffset = new Vector3(0.0f, 0.0f, 0.0f);
        public float m_fRadius = 3.0f;

        //攻击角度
        public float m_fAngel = Mathf.PI * 2.0f;

        public SkillAction_DoHit()
        { }


        public override void Start(Skill skill)
        {
            DoHit_Circle(skill);
        }

        protected Vector3 CaluHitCenter(Transform tran)
        {
            // A zero offset uses the character position directly. Otherwise the offset is turned
            // by the character's rotation, so local +z points along its forward.
            if (m_vHitOffset.x == 0 && m_vHitOffset.y == 0 && m_vHitOffset.z == 0)
            {
                return tran.position;
            }

            Matrix4x4 m = new Matrix4x4();
            Quaternion quat = new Quaternion();
            quat = tran.rotation;
            // Zero translation and unit scale leave only rotation, and MultiplyVector ignores
            // translation anyway.
            m.SetTRS(new Vector3(0.0f, 0.0f, 0.0f), quat, new Vector3(1.0f, 1.0f, 1.0f));

            Vector3 vHitOffset = m.MultiplyVector(m_vHitOffset);
            return tran.position + vHitOffset;
        }

        protected void DoHit_Circle(Skill skill)
        {
            Vector3 vOffset = CaluHitCenter(skill.GetChar().transform);

            // Finds enemies of the caster in a fan around the hit centre, using m_fRadius and
            // m_fAngel.
            GameChar[] arr = CharacterManager.Instance.SearchTargets_InFan(skill.GetChar(), vOffset, m_fRadius, 1.0f, m_fAngel, CharacterManager.FindEnemyComparer);
            if (arr.Length == 0)
                return;

            for (int i = 0; i < arr.Length; ++i)
            {
                // Each target takes damage first, then plays a "hit" effect on its "Bip01" bind
                // point. A dead target takes no damage but still plays the effect.
                arr[i].GetFightCtrl().BeAttack(skill.GetChar().GetFightCtrl());

                GameChar cTarget = arr[i];
                cTarget.GetEffectCtrl().PlayOnceEffect("hit", "Bip01", 0.0f, 1.0f);
            }
        }
    }

    //命中目标
    public class SkillAction_HitTar : BaseSkillAction
    {
        public string strHitEffect = "hit";

        public SkillAction_HitTar()
        { }


        public override void Start(Skill skill)
        {
            DoHit(skill);
        }

        protected void DoHit(Skill skill)
        {
            // This only passes the skill id on through the caster's GetCharOwner and deals no
            // damage itself.
            skill.GetChar().GetCharOwner().OnSkillHit(skill.GetSkillID());
        }
    }

    //循环播放动作
    public class SkillAction_LoopAction : BaseSkillAction
    {
        public string m_strAnim;

        public SkillAction_LoopAction()
        { }

        public override void Start(Skill skill)
        {
            // With no duration the action would be freed without OnEnd, leaving nothing to clear
            // the loop, so it plays nothing.
            if (m_fDuration == 0)
                return;

            GameChar cChar = skill.GetChar();
            cChar.GetAnimCtrl().SetLoopStateAnim(m_strAnim);
        }

        public override void OnEnd(Skill skill)
        {
            GameChar cChar = skill.GetChar();
            // An empty name clears the loop animation. OnBreak does the same, so an interrupted
            // skill does not leave it playing.
            cChar.GetAnimCtrl().SetLoopStateAnim("");
        }

        public override void OnBreak(Skill skill)
        {
            GameChar cChar = skill.GetChar();
            cChar.GetAnimCtrl().SetLoopStateAnim("");
        }
    }

    //循环播放特效
    public class SkillAction_LoopEffect : BaseSkillAction
    {
        public String m_strEffect;
        public String m_strBind = "Bip01";

        /// <summary>
        /// -1 means no effect was started, so ending does nothing. spoInit restores it for the next
        /// use.
        /// </summary>
        int m_iEffectID = -1;

        public SkillAction_LoopEffect()
        { }

        public override void spoInit()
        {
            m_iEffectID = -1;
            base.spoInit();
        }

        public override void Start(Skill skill)
        {
            m_iEffectID = skill.GetChar().GetEffectCtrl().PlayLoopEffect(m_strEffect, m_strBind);
        }

        public override void OnEnd(Skill skill)
        {
            this.EndEffect(skill);
        }

        public override void OnBreak(Skill skill)
        {
            this.EndEffect(skill);
        }

        void EndEffect(Skill skill)
        {
            if (m_iEffectID == -1)
                return;

            GameChar cChar = skill.GetChar();
            cChar.GetEffectCtrl().EndLoopEffect(m_iEffectID, false);
        }
    }

    //持续范围伤害
    public class SkillAction_LoopHit : SkillAction_DoHit
    {
        public float m_fExecuteInterval = 0f;
        protected float m_fIntervalPast = 0f;

        public SkillAction_LoopHit()
        { }

        public override void spoInit()
        {
            m_fIntervalPast = 0f;
            base.spoInit();
        }

        public override void Start(Skill skill)
        {
            DoHit_Circle(skill);
        }

        public override void Execute(Skill skill)
        {
            base.Execute(skill);

            // With no interval the action hits only once, in Start, and just counts time.
            if (m_fExecuteInterval == 0f)
                return;

            m_fIntervalPast += Time.deltaTime;
            if (m_fIntervalPast >= m_fExecuteInterval)
            {
                DoHit_Circle(skill);
                // Subtracting keeps the leftover time, and at most one hit happens per frame.
                // Example: interval 0.5 with 0.3 s frames hits at 0.6 (leaving 0.1) and at 1.2
                // (leaving 0.2).
                m_fIntervalPast -= m_fExecuteInterval;
            }
        }
    }

    //声音
    public class SkillAction_LoopSound : BaseSkillAction
    {
        public GameChar cTarget;
        public String strSound = string.Empty;

        private int _nSoundID = -1;

        public SkillAction_LoopSound()
        { }

        public override void Start(Skill skill)
        {
            // Both a target and a sound name are needed. Otherwise the id stays -1 and ending does
            // nothing.
            if (cTarget == null)
                return;

            if (strSound.Length == 0)
                return;

            _nSoundID = cTarget.GetSoundCtrl().PlayLoop(strSound, 1f);
        }

        public override void OnEnd(Skill skill)
        {
            EndSound(skill);
        }

        public override void OnBreak(Skill skill)
        {
            EndSound(skill);
        }

        void EndSound(Skill skill)
        {
            if (_nSoundID == -1)
                return;

            if (cTarget == null)
                return;

            cTarget.GetSoundCtrl().StopLoop(_nSoundID);
            // Resetting the id makes a later end or break call do nothing.
            _nSoundID = -1;
        }
    }

    public class SkillAction_OnceSound : BaseSkillAction
    {
        public String strOnceSound = string.Empty;
        public GameChar cTarget;

        public SkillAction_OnceSound()
        { }

        public override void spoCleanup()
        {
            cTarget = null;
            base.spoCleanup();
        }

        public override void Start(Skill skill)
        {
            DoPlay(skill);
        }

        protected void DoPlay(Skill skill)
        {
            if (cTarget == null)
                return;

            // An empty name plays nothing.
            if (strOnceSound.Length > 0)
                cTarget.GetSoundCtrl().PlayOnce(strOnceSound, 1f);
        }
    }
}
