using System;
using System.Collections.Generic;
using LitJson;
using VeldaVel.Res;
using VeldaVel.Struct;
using UnityEngine;

namespace VeldaVel.Skill
{
    public class SkillFactory : ISkillFactory
    {
        private static SkillFactory _instance;


        public List<Transform> m_listSkillPrefabs = new List<Transform>();

        //类型-》action
        Dictionary<int, Skill> m_dictActionTemplate = new Dictionary<int, Skill>();

        /// <summary>
        /// Created on first access.
        /// </summary>
        public static SkillFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SkillFactory();
                }

                return _instance;
            }
        }

        public Skill CreateSkillFromTran(int iSkillID)
        {
            // IDs outside the prefab list return null.
            if (iSkillID < 0 || iSkillID >= m_listSkillPrefabs.Count)
                return null;
            Skill v = null;
            return v;
        }

        public void AddSkill(Skill skill)
        {
            // Keyed by actionTemplateID. A later skill with the same ID replaces the earlier one,
            // and the default ID is -1.
            m_dictActionTemplate[skill.actionTemplateID] = skill;
        }

        /// <summary>
        /// Callers treat null as "no skill" and add nothing.
        /// </summary>
        public Skill CreateServerSkillPrefire(UInt32 uSkillID)
        {
            return null;
        }
        public Skill CreateServerSkillNoPrefire(UInt32 uSkillID)
        {
            return null;
        }

        public SkillAction_SHit CreateServerSkillActionHit(Skill skill, UInt32 uSkillID)
        {
            return null;
        }
    }
}
