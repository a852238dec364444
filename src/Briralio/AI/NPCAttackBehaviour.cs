/*
 * Sets up an NPC attack as a windup, hit, combo-window and cooldown sequence starting at windup.
 * The combo window is overridden so that an NPC still finding a target in front attacks again
 * instead of waiting out the window.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	#region State_NPCAttack

	public class State_NPCAttack : State_AIAttack<NPC>
	{
		public State_NPCAttack(Actor a, Entity.AttackDirection dir = Entity.AttackDirection.Front) : base(a, dir) { }

		protected override void InitSubFSM(Actor a)
		{
			subFSM = new StateMachine<AttackState, Actor>(a);

			//attacks
			subFSM.AddState(AttackState.Windup, new Attack_Windup(this));
			subFSM.AddState(AttackState.Hit, new Attack_Hit(this));

			subFSM.AddState(AttackState.ComboWindow, new Attack_NPCComboWindow(this));
			subFSM.AddState(AttackState.Cooldown, new Attack_Cooldown(this));

			subFSM.SetDefaultState(AttackState.Windup);
		}
	}

	#endregion

	#region Attack_NPCCombo
	internal class Attack_NPCComboWindow : State_AIComboWindow<NPC>
	{
		Prop hit;

		public Attack_NPCComboWindow(State_Attack parent) : base(parent) { }

		public override void Execute(Actor owner, float deltaTime)
		{
			NPC n = owner as NPC;//temp

			// Non-NPC owners are sent back to their default state because the checks below need
			// NPC members.
			if (!n)
			{
				owner.RevertToDefaultState(false);
				return;
			}

			// A front scan that finds a target within 1 unit calls Attack(false) and skips the
			// base window logic for that tick; otherwise the base combo window runs as normal.
			if(n.FrontScanTarget(out hit, 1f))
			{
				n.Attack(false);
			}
			else
			{
				base.Execute(owner, deltaTime);
			}
		}
	}
	#endregion

}
