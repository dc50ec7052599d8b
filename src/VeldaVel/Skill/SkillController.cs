/*
 * Runs the skills a character is casting, several at once, each as a pooled Skill updated every
 * frame. StartSkillEx asks the static factory set by SetSkillFactory for a skill. It refuses while
 * the owner's state forbids starting a skill or when no factory is set. Server_SkillPrefire builds
 * a skill from the skill data, and AddSkill takes one directly. Init must run first to take the
 * owner and its state and sound controllers. When a skill has nothing queued or running, Update
 * tells the owner it finished, cleans it up and returns it to the pool. Stop and OnDead break and
 * drop every skill without that notice.
 */
using System;
using System.Collections.Generic;
using VeldaVel.Base.Oper;
using VeldaVel.Events;
using VeldaVel.Res;
using VeldaVel.Struct;
using UnityEngine;
using VeldaVel.Sound;
using Game.CharState;

namespace VeldaVel.Skill
{
    //主角色技能释放处理
    public class SkillController
    {
        bool m_bCanStartSkill = true;
        private GameChar m_owner;
        private StateController m_ctrlState;
        private VeldaVel.Sound.SoundController m_ctrlSound;

        private List<Skill> m_skill = new List<Skill>();

        private static ISkillFactory _skillFactory = null;
        public static void SetSkillFactory(ISkillFactory factory)
        {
            _skillFactory = factory;
        }

        public SkillController()
        {
        }

        public GameChar GetOwner()
        {
            return m_owner;
        }

        public VeldaVel.Sound.SoundController GetSoundCtrl()
        {
            return m_ctrlSound;
        }


        public bool Init(GameChar c)
        {
            m_owner = c;
            m_ctrlState = m_owner.GetStateCtrl();
            m_ctrlSound = m_owner.GetSoundCtrl();
            return true;
        }

        /// <summary>
        /// 是否正在施放技能
        /// </summary>
        /// <returns></returns>
        public bool IsDoingSkill()
        {
            // True while any skill is in the list, even one still waiting for its first delayed
            // action.
            return m_skill.Count > 0;
        }

        public void StartSkill(int iSkillID)
        {
            StartSkillEx(iSkillID);
        }

        public void OnDead()
        {
            this.Stop();
        }

        //中断并清除所有技能
        public void Stop()
        {
            for (int i = 0; i < m_skill.Count; ++i)
            {
                m_skill[i].BreakSkill();
            }
            m_skill.Clear();
        }

        //每帧更新
        public void Update()
        {
            UpdateSkill();
        }


        void UpdateSkill()
        {
            if (m_skill.Count == 0)
                return;
            int i = 0;
            while (true)
            {
                Skill sp = m_skill[i];
                sp.Update();
                if (sp.IsAllEnd())
                {
                    //SkillEnd
                    if (m_owner != null)
                        m_owner.Char_OnPostSkill(sp.GetSkillID());
                    sp.Cleanup();
                    Singleton<SimpleObjectPool>.It.Free(sp);
                    m_skill.RemoveAt(i);
                }
                else
                    ++i;

                // After a removal i is not advanced, so the skill shifted into slot i is updated
                // in this same pass.
                if (i >= m_skill.Count)
                    break;
            }
        }

        public void Server_SkillPrefire(UInt32 uSkillID, UInt32 uTarget)
        {
            Skill skill = SkillFactory.Instance.CreateServerSkillPrefire(uSkillID);
            if (skill == null)
                return;
            skill.SetOwner(m_owner);
            // Unlike StartSkillEx, this path skips the owner's state check.
            skill.SetSkillID((int)uSkillID);
            m_skill.Add(skill);
        }

        //开始使用技能
        public void WF_StartSkill(object skillID, GameChar cTarget)
        {
            // SkillFactory.CreateSkill reads args[0] as the skill id and args[1] as the target.
            StartSkillEx(new object[] { skillID, cTarget });
        }

        public void StartSkillEx(params object[] args)
        {
            if (this.m_ctrlState.IsState(enumCharState.CharState_CanNotCharStartInitiativeSkill))
                return;

            if (_skillFactory == null)
                return;

            Skill skill = _skillFactory.CreateSkill(this, args);
            AddSkill(skill);
        }

        public void AddSkill(Skill skill)
        {
            if (skill == null)
                return;

            skill.SetOwner(m_owner);
            m_skill.Add(skill);
        }
    }
}
