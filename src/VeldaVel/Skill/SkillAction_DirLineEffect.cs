/*
 * Draws a line effect from a named point on the skill's character to the world position vDst, with
 * optional looping effects at each end. Start plays the head loop on the character's effect
 * controller and the tail loop on the global controller, and keeps both handles. OnEnd and OnBreak
 * both call EndEffect, which stops each loop on the controller that started it.
 */
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.Struct;

namespace VeldaVel.Skill
{
	public class SkillAction_DirLineEffect : BaseSkillAction 
	{
		public Vector3 vDst;
		public string srcPoint = string.Empty;
		public string lineEffect = string.Empty;
		public string lineHead = string.Empty;
		public string lineTail = string.Empty;
		public float fTime = 0.5f;

		/// <summary>
		/// A value of -1 means no loop is playing, so EndEffect skips that end.
		/// </summary>
		int	iEffectHead = -1;
		int	iEffectTail = -1;

		public override void spoInit()
		{
			fTime = 0.5f;
			iEffectHead = -1;
			iEffectTail = -1;

			base.spoInit();
		}

		public override void spoCleanup()
		{
			base.spoCleanup();
		}

		public override void Start(Skill skill)
		{
			ShowLine(skill);
		}

		protected void ShowLine(Skill skill)
		{
			EffectController effCtrler = skill.GetChar().GetEffectCtrl();
			if (!string.IsNullOrEmpty(lineHead))
			{
				iEffectHead = effCtrler.PlayLoopEffect(lineHead, srcPoint);
			}

			if (!string.IsNullOrEmpty(lineTail))
			{
				// The tail is placed at vDst in world space rather than on the character, so it
				// must also be ended through the global controller.
				iEffectTail = Singleton<EffectManager>.It.GetGlobalCtrl().PlayLoopEffect(lineTail, vDst, -1, 1f);
			}

			// The line effect gets the duration fTime and no handle is kept, so EndEffect never
			// stops it.
			effCtrler.PlayLineEffect(lineEffect, srcPoint, vDst, fTime, -1);
		}

		public override void OnEnd(Skill skill)
		{
			EndEffect(skill);
		}

		public override void OnBreak(Skill skill)
		{
			EndEffect(skill);
		}

		private void EndEffect(Skill skill)
		{
			GameChar gameChar = skill.GetChar();

			if (iEffectHead != -1)
			{
				gameChar.GetEffectCtrl().EndLoopEffect(iEffectHead, false);
				// Resetting the handle keeps a later OnBreak or OnEnd from ending the same loop
				// twice.
				iEffectHead = -1;
			}

			if (iEffectTail != -1)
			{
				Singleton<EffectManager>.It.GetGlobalCtrl().EndLoopEffect(iEffectTail, false);
				iEffectTail = -1;
			}
		}
	}
}
