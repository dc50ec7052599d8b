/*
 * Runs one cast of a skill as a timeline of actions keyed by their delay from the cast. Actions
 * wait in m_queueSkillAcion, sorted by delay. Each Update adds the frame time, advances the
 * running actions, then starts every queued action whose delay has been reached. Duration actions
 * move to the running list and instant ones are freed. The skill is finished when both lists are
 * empty. BreakSkill ends it early by breaking running actions and freeing all of them. Instances
 * are pooled: Init resets the id, timing and template id, and Cleanup breaks the skill and
 * detaches its owner, target and targets.
 */
using System.Collections.Generic;
using VeldaVel.Base.Effect;
using VeldaVel.Events;
using VeldaVel.Res;
using UnityEngine;

namespace VeldaVel.Skill
{
    public class Skill
    {
        GameChar m_char;
        GameChar m_cCastTarget;

        /// <summary>
        /// Largest delay among the added actions. AddAction only raises it and Init resets it, so
        /// BreakSkill leaves it as it is.
        /// </summary>
        float _fLastActionDelay = 0f;

        private object _skillID = null;

        private int m_iActionTemplateID = -1;

        List<BaseSkillAction> m_queueSkillAcion = new List<BaseSkillAction>();
        List<BaseSkillAction> m_listSkillAcionDuration = new List<BaseSkillAction>();

        private List<GameChar> m_listTargets = new List<GameChar>();

        /// <summary>
        /// Seconds counted by Update since Init, compared against each queued action's delay.
        /// </summary>
        float m_fTimePassed = 0f;


        public Skill()
        {
        }

        public List<GameChar> listTargets
        {
            get
            {
                return m_listTargets;
            }
        }

        public GameChar GetChar()
        {
            return m_char;
        }

        public void SetSkillID(object skillID)
        {
            _skillID = skillID;
        }
        public object GetSkillID()
        {
            return _skillID;
        }

        public int actionTemplateID
        {
            get { return m_iActionTemplateID; }
            set { m_iActionTemplateID = value; }
        }

        public void SetOwner(GameChar c)
        {
            m_char = c;
        }

        public GameChar castTarget
        {
            get { return m_cCastTarget; }
            set { m_cCastTarget = value; }
        }

        public float lastActionDelay { get { return _fLastActionDelay; } }

        public void Init()
        {
            _skillID = null;
            m_iActionTemplateID = -1;
            m_fTimePassed = 0.0f;
            _fLastActionDelay = 0f;
        }

        public void Cleanup()
        {
            this.BreakSkill();
            m_char = null;
            m_cCastTarget = null;
            m_listTargets.Clear();
        }

        /// <summary>
        /// Returns the index just after the last action whose delay is &lt;= fTime, so equal delays
        /// keep their insertion order. Example: delays [0, 0.5, 0.5, 1] with fTime 0.5 give index
        /// 3.
        /// </summary>
        int FindInsertPos(float fTime)
        {
            if (m_queueSkillAcion.Count == 0)
                return 0;
            if (fTime >= m_queueSkillAcion[m_queueSkillAcion.Count - 1].m_fDelay)
                return m_queueSkillAcion.Count;
            for (int i = m_queueSkillAcion.Count - 1; i >= 0; --i)
            {
                if (m_queueSkillAcion[i].m_fDelay <= fTime)
                    return i + 1;
            }

            return 0;
        }

        public void AddAction(BaseSkillAction action)
        {
            if (action.m_fDelay > _fLastActionDelay)
                _fLastActionDelay = action.m_fDelay;
            m_queueSkillAcion.Insert(FindInsertPos(action.m_fDelay), action);
            // AddRef pairs with the Free done when the action finishes instantly, ends, is broken
            // or is discarded.
            action.AddRef();
        }

        public int GetActionQueuedCount()
        {
            return m_queueSkillAcion.Count;
        }
        public BaseSkillAction GetActionQueued(int iIndex)
        {
            return m_queueSkillAcion[iIndex];
        }

        public int GetActionExecuteCount()
        {
            return m_listSkillAcionDuration.Count;
        }
        public BaseSkillAction GetActionExecute(int iIndex)
        {
            return m_listSkillAcionDuration[iIndex];
        }


        public void Update()
        {
            m_fTimePassed += Time.deltaTime;

            // Running actions advance before new ones start, so an action started this frame gets
            // its first Execute on the next frame.
            this.ExecuteDuration();
            this.StartQueuedSkillAction();
        }

        void StartQueuedSkillAction()
        {
            if (m_queueSkillAcion.Count == 0)
                return;
            // Several actions can start in one frame. The loop stops at the first action still in
            // the future, which is enough because the queue is sorted.
            while (true)
            {
                BaseSkillAction action = m_queueSkillAcion[0];
                if (action.m_fDelay <= m_fTimePassed)
                {
                    action.Start(this);
                    // A zero-duration action is done after Start and goes straight back to the
                    // pool.
                    if (action.IsDurationAction())
                    {
                        m_listSkillAcionDuration.Add(action);
                    }
                    else
                    {
                        action.Free();
                    }
                    m_queueSkillAcion.RemoveAt(0);
                    if (m_queueSkillAcion.Count == 0)
                        return;
                }
                else
                    break;
            }
        }
        void ExecuteDuration()
        {
            if (m_listSkillAcionDuration.Count == 0)
                return;
            int i = 0;
            while (true)
            {
                BaseSkillAction action = m_listSkillAcionDuration[i];
                action.Execute(this);
                // An action that reports over gets OnEnd and is then freed and removed. i stays
                // put, so the element shifted into slot i is not skipped.
                if (action.IsOver())
                {
                    action.OnEnd(this);
                    action.Free();
                    m_listSkillAcionDuration.RemoveAt(i);
                }
                else
                {
                    ++i;
                }

                if (i >= m_listSkillAcionDuration.Count)
                    break;
            }
        }

        public bool IsAllEnd()
        {
            return m_listSkillAcionDuration.Count == 0 && m_queueSkillAcion.Count == 0;
        }

        public void BreakSkill()
        {
            // Running actions get OnBreak so they can undo what they started. Queued actions never
            // started, so they are only freed.
            for (int i = 0; i < m_listSkillAcionDuration.Count; ++i)
            {
                BaseSkillAction action = m_listSkillAcionDuration[i];
                action.OnBreak(this);
                action.Free();
            }
            m_listSkillAcionDuration.Clear();

            for (int i = 0; i < m_queueSkillAcion.Count; ++i)
            {
                m_queueSkillAcion[i].Free();
            }
            m_queueSkillAcion.Clear();
        }
    }
}
