/*
 * Plays a one-shot effect on the skill's character when the action starts. The effect either
 * follows the bind node or is left at that node's position and facing. Ending or breaking the
 * action does nothing.
 */
using UnityEngine;

namespace VeldaVel.Skill
{
	public class SkillAction_OnceEffect : BaseSkillAction 
	{
		public string	m_strEffect;
		public string	m_strBind = "Bip01";
		public bool		m_bFollow = true;

		/// <summary>
		/// Restores the field defaults.
		/// </summary>
		public override void spoCleanup()
		{
			m_strEffect	=	string.Empty;
			m_strBind	=	"Bip01";
			m_bFollow	=	true;

			base.spoCleanup();
		}

		public override void Start(Skill skill)
		{
			GameChar gameChar = skill.GetChar();

			if (m_bFollow)
			{
				gameChar.GetEffectCtrl().PlayOnceEffect(m_strEffect, m_strBind, 0f, 1f);
			}
			else
			{
				Transform bindNode = gameChar.Nodes().FindNode(m_strBind);
				if (null == bindNode)
				{
					// If the bind node is missing, no effect plays.
					return;
				}

				// The position and facing are read once, so the effect stays where it started even
				// as the node moves.
				Vector3 position = bindNode.position;
				Vector3 direction = bindNode.forward;

				gameChar.GetEffectCtrl().PlayOnceEffectAtPos2(m_strEffect, position, direction, 0f, -1, 1f);
			}
		}

		public override void OnEnd(Skill skill)
		{
		}

		public override void OnBreak(Skill skill)
		{
		}
	}
}
