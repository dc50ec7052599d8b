/*
 * Builds pooled Skill instances from skill data stored as an XML text resource, which is loaded
 * and indexed by id attribute on first lookup. CreateSkill turns each recognised child of a
 * skill's actions element into a timed action: play clip, loop clip, set states, hit or repeating
 * hit. Unrecognised children are left out. The server paths build a single prefire or no-prefire
 * action from the do-action element and can add a hit action later, timed by the hit element. Each
 * action gets its delay and duration from its element's attributes, and missing attributes give
 * defaults. Instance lazily creates one shared factory.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LitJson;
using Game.CharState;
using VeldaVel.Res;
using VeldaVel.Struct;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.Skill
{
    public class SkillFactory : ISkillFactory
    {
        private static SkillFactory _instance;


        public List<Transform> m_listSkillPrefabs = new List<Transform>();

        //类型-》action
        Dictionary<int, Skill> m_dictActionTemplate = new Dictionary<int, Skill>();

        /// Skill data: skillaction elements by id, read on first use.
        const string SKILL_DATA_PATH = "skill/skillaction";
        /// <summary>
        /// Null until the first FindSkillData call. After that it stays built, even when the text
        /// was empty, so the data is read at most once.
        /// </summary>
        Dictionary<string, XmlNode> m_dictSkillData = null;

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
            if (iSkillID < 0 || iSkillID >= m_listSkillPrefabs.Count)
                return null;
            Skill v = null;
            return v;
        }

        public void AddSkill(Skill skill)
        {
            // A later skill with the same template id replaces the earlier one.
            m_dictActionTemplate[skill.actionTemplateID] = skill;
        }

        public Skill CreateServerSkillPrefire(UInt32 uSkillID)
        {
            XmlNode node = FindSkillData(uSkillID);
            if (node == null)
                return null;
            // Either lookup may be null, and GetParam then supplies defaults.
            XmlNode nodeAction = FindAction(node, StringDefine.SKILLACTION_DOACTION);
            XmlNode nodeHit = FindHitAction(node);

            SkillAction_SPrefire action = SkillUtil.CreateSkillAction<SkillAction_SPrefire>();
            SetActionTime(action, nodeAction);
            action.m_strAnim = GetParam<string>(nodeAction, StringDefine.PARAM_ANIM, string.Empty);
            // Damage is expected by the time the hit of the data would land.
            action.m_fPrefireTime = GetParam<float>(nodeHit, StringDefine.PARAM_DELAY, 0f) - action.m_fDelay;
            // Unlike the no-prefire path, the id is not set here. SkillController sets it after
            // this returns.
            return NewSkill(action);
        }
        public Skill CreateServerSkillNoPrefire(UInt32 uSkillID)
        {
            XmlNode node = FindSkillData(uSkillID);
            if (node == null)
                return null;
            XmlNode nodeAction = FindAction(node, StringDefine.SKILLACTION_DOACTION);

            SkillAction_SHitNoPrefire action = SkillUtil.CreateSkillAction<SkillAction_SHitNoPrefire>();
            SetActionTime(action, nodeAction);
            action.m_strAnim = GetParam<string>(nodeAction, StringDefine.PARAM_ANIM, string.Empty);
            Skill skill = NewSkill(action);
            skill.SetSkillID((int)uSkillID);
            return skill;
        }

        public SkillAction_SHit CreateServerSkillActionHit(Skill skill, UInt32 uSkillID)
        {
            XmlNode node = FindSkillData(uSkillID);
            if (node == null || skill == null)
                return null;

            SkillAction_SHit action = SkillUtil.CreateSkillAction<SkillAction_SHit>();
            // Timing comes from the hit element, or from the repeating-hit element when there is
            // no plain hit.
            SetActionTime(action, FindHitAction(node));
            skill.AddAction(action);
            return action;
        }

        /// <summary>
        /// args[0] is the skill id, args[1] (when present) the cast target.
        /// </summary>
        public override Skill CreateSkill(SkillController ctrl, object[] args)
        {
            if (args == null || args.Length == 0)
                return null;
            // args[0] is matched by its ToString against the id attribute, so an int id and its
            // string form find the same entry.
            XmlNode node = FindSkillData(args[0]);
            if (node == null)
                return null;

            // The skill starts empty and actions are added in document order. AddAction sorts them
            // by delay.
            Skill skill = NewSkill(null);
            XmlNode nodeActions = node.SelectSingleNode(StringDefine.ACTIONS);
            if (nodeActions != null)
            {
                // Children whose name matches no known action, such as comment nodes, give null
                // and are skipped.
                for (int i = 0; i < nodeActions.ChildNodes.Count; ++i)
                {
                    BaseSkillAction action = CreateAction(nodeActions.ChildNodes[i]);
                    if (action != null)
                        skill.AddAction(action);
                }
            }
            skill.SetSkillID(args[0]);
            if (args.Length > 1)
                skill.castTarget = args[1] as GameChar;
            return skill;
        }

        BaseSkillAction CreateAction(XmlNode node)
        {
            BaseSkillAction action = null;
            if (node.Name == StringDefine.SKILLACTION_DOACTION)
            {
                SkillAction_DoAction doAction = SkillUtil.CreateSkillAction<SkillAction_DoAction>();
                doAction.m_strAnim = GetParam<string>(node, StringDefine.PARAM_ANIM, string.Empty);
                action = doAction;
            }
            else if (node.Name == StringDefine.SKILLACTION_LOOPACTION)
            {
                SkillAction_LoopAction loopAction = SkillUtil.CreateSkillAction<SkillAction_LoopAction>();
                loopAction.m_strAnim = GetParam<string>(node, StringDefine.PARAM_ANIM, string.Empty);
                action = loopAction;
            }
            else if (node.Name == StringDefine.SKILLACTION_SETSTATES)
            {
                SkillAction_SetState setState = SkillUtil.CreateSkillAction<SkillAction_SetState>();
                // The attribute holds comma-separated names. Blank entries are skipped and every
                // other entry must name an enumCharState member, or Enum.Parse throws. Example:
                // "A, ,B" yields two states.
                string[] states = GetParam<string>(node, StringDefine.PARAM_STATE, string.Empty).Split(',');
                for (int i = 0; i < states.Length; ++i)
                {
                    if (states[i].Trim().Length > 0)
                        setState.m_listStates.Add((enumCharState)Enum.Parse(typeof(enumCharState), states[i].Trim()));
                }
                action = setState;
            }
            else if (node.Name == StringDefine.SKILLACTION_HIT)
            {
                action = SetHit(SkillUtil.CreateSkillAction<SkillAction_DoHit>(), node);
            }
            else if (node.Name == StringDefine.SKILLACTION_LOOPHIT)
            {
                SkillAction_LoopHit loopHit = SkillUtil.CreateSkillAction<SkillAction_LoopHit>();
                SetHit(loopHit, node);
                // A zero or missing interval makes the repeating hit strike only once, in Start.
                loopHit.m_fExecuteInterval = GetParam<float>(node, StringDefine.PARAM_EINTERVAL, 0f);
                action = loopHit;
            }

            if (action != null)
                SetActionTime(action, node);
            return action;
        }

        SkillAction_DoHit SetHit(SkillAction_DoHit hit, XmlNode node)
        {
            hit.m_vHitOffset = Xml.GetAttributeVector3(node, StringDefine.PARAM_HITOFFSET, Vector3.zero);
            // The defaults, radius 3 and angle 2π, match the field initialisers on
            // SkillAction_DoHit.
            hit.m_fRadius = GetParam<float>(node, StringDefine.PARAM_RADIUS, 3.0f);
            hit.m_fAngel = GetParam<float>(node, StringDefine.PARAM_ANGEL, Mathf.PI * 2.0f);
            return hit;
        }

        /// A missing element or parameter gives the default.
        static T GetParam<T>(XmlNode node, string name, T defValue)
        {
            // An empty attribute counts as missing. The node is cast to XmlElement, so it must be
            // an element.
            if (node == null || ((XmlElement)node).GetAttribute(name).Length == 0)
                return defValue;
            return Xml.GetAttribute<T>(node, name, defValue);
        }

        void SetActionTime(BaseSkillAction action, XmlNode node)
        {
            action.m_fDelay = GetParam<float>(node, StringDefine.PARAM_DELAY, 0f);
            // A missing duration gives 0, which makes the action a one-shot.
            action.m_fDuration = GetParam<float>(node, StringDefine.PARAM_DURATION, 0f);
        }

        Skill NewSkill(BaseSkillAction action)
        {
            Skill skill = Singleton<SimpleObjectPool>.It.Create<Skill>();
            // Init clears the pooled state left from a previous use before any action is added.
            skill.Init();
            if (action != null)
                skill.AddAction(action);
            return skill;
        }

        XmlNode FindAction(XmlNode node, string name)
        {
            return node.SelectSingleNode(StringDefine.ACTIONS + "/" + name);
        }

        XmlNode FindHitAction(XmlNode node)
        {
            XmlNode hit = FindAction(node, StringDefine.SKILLACTION_HIT);
            // A plain hit element wins over a repeating-hit element.
            if (hit == null)
                hit = FindAction(node, StringDefine.SKILLACTION_LOOPHIT);
            return hit;
        }

        XmlNode FindSkillData(object skillID)
        {
            if (m_dictSkillData == null)
            {
                m_dictSkillData = new Dictionary<string, XmlNode>();
                string text = ResUtil.LoadTextRes(SKILL_DATA_PATH);
                // Empty text leaves the index empty, so every later lookup returns null.
                if (text.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(text);
                    XmlNodeList list = doc.DocumentElement.SelectNodes(StringDefine.SKILLACTIONS);
                    for (int i = 0; i < list.Count; ++i)
                    {
                        // When ids repeat, the later element replaces the earlier one.
                        m_dictSkillData[GetParam<string>(list[i], StringDefine.PARAM_ID, string.Empty)] = list[i];
                    }
                }
            }

            XmlNode node;
            // A null id, or an id absent from the data, gives null.
            if (skillID == null || !m_dictSkillData.TryGetValue(skillID.ToString(), out node))
                return null;
            return node;
        }
    }
}
