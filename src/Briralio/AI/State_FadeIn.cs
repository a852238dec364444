/*
 * Fades an actor in from full transparency, adding deltaTime to alpha each tick so the fade lasts
 * about one second, then switches to idle. Exit sets alpha to 1 even if the state is left before
 * the fade ends, and the actor is vulnerable only to specials meanwhile.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	public class State_FadeIn : State<ActionType, Actor>
	{
		public State_FadeIn() { }

		public override void Enter(Actor owner)
		{
			owner.m_Avatar.enabled = true;
			owner.m_Avatar.SetAlpha(0f);
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (owner.m_Avatar.m_SpriteRenderer.color.a >= 1f)
			{
				owner.ChangeState(ActionType.Idle);
				return;
			}

			owner.m_Avatar.AddAlpha(deltaTime);
		}

		public override void Exit(Actor owner)
		{
			owner.m_Avatar.SetAlpha(1f);
		}

		public override bool IsVulnerable => false;
		public override bool IsVulnerableToSpecials => true;
	}
}
