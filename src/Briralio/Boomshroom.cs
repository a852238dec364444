/*
 * Turns an actor into an exploding mushroom. It appears on stage by itself, and an accepted hit
 * starts a swell of three quarters of a second that ends in an explosion. The explosion hits every
 * actor overlapping its box collider on boomMask, spawns smoke and blast particles, plays a sound
 * and hides its renderer. Explosion damage is credited to the actor that struck it.
 */
using System.Collections;
using UnityEngine;

namespace Briralio
{
	public class Boomshroom : Actor
	{
		#region Private_Fields
		[Space]
		[SerializeField]
		private LayerMask boomMask;

		private BoxCollider2D boxCollider;
		#endregion

		protected override void StartSetup()
		{
			base.StartSetup();

			boxCollider = GetComponent<BoxCollider2D>();
			// Any hit it passes on knocks the target down.
			damageInfo.isKnockdown = true;
			damageInfo.attacker = this;

			// just appear on stage
			EnterStage(EnterStageType.Appear);
		}

		protected override void Disable()
		{
			base.Disable();
			// Stopping the coroutines cancels a swell that has not yet exploded, and the scale is
			// reset so a reused mushroom starts at normal size.
			StopAllCoroutines();

			m_Avatar.UpdateScale(1);
		}

		public override void Hit(DamageInfo damageInfo)
		{
			// Hits are ignored once health is gone or when the damage type does not affect it.
			if (Health <= 0 || !IsVulnerableToDamageType(damageInfo.type))
				return;

			// The attacker is kept so BoomHit can name it as the source of the explosion damage.
			lastAttacker = damageInfo.attacker;
			ResetAttackInfo();
			HitEffect();
			DepleteHealth(damageInfo.damage);

			damageInfo.hit = this;

			PlayHitSound(damageInfo.hitSound, damageInfo.isKnockdown);
			FireHitEvent(damageInfo);

			StartCoroutine(BoomRoutine());
		}

		private IEnumerator BoomRoutine()
		{
			float timer = 0f;

			// The scale grows from 1 toward about 1.75 using scaled time, so the swell pauses when
			// the timescale is 0.
			while (timer < 0.75f)
			{
				m_Avatar.UpdateScale(1 + timer);
				timer += Time.deltaTime;
				yield return null;
			}

			// delay a frame
			yield return null;
			Boom();
		}

		private void Boom()
		{
			// The box matches the collider's size and offset with no rotation, and the mushroom's
			// own collider is skipped.
			var others = Physics2D.OverlapBoxAll(Position + Offset, Size, 0, boomMask);
			for (int i = others.Length - 1; i >= 0; i--)
			{
				if (others[i].gameObject == gameObject)
					continue;

				BoomHit(others[i]);
			}

			EmitBoom();
			PlaySound();

			// this needs to be where the "item" is
			m_Renderer.enabled = false;
		}

		private void BoomHit(Collider2D other)
		{
			var actor = EntityManager.GetActorByCollider(other);
			if (!actor)
				return;

			// The same damageInfo field is changed for each target in turn before Hit is called on
			// it.
			damageInfo.SetExternalAttackSource(Position);
			damageInfo.attacker = lastAttacker;
			damageInfo.isKnockdown = true;
			damageInfo.hit = actor;

			actor.Hit(damageInfo);
		}

		private void EmitBoom()
		{
			// The two smoke plumes sit a quarter of the collider width to each side; a width of 2
			// puts them 0.5 units left and right.
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, Position + Vector2.right * (Size.x * .25f), 2, false);
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, Position - Vector2.right * (Size.x * .25f), 2, false);

			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Boom2, Position, 1, false);
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Boom, Position, 1, false);
		}

		private void PlaySound()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Boom, Position, 1, 1);
		}

		public override bool IsCapableOfBeingThrown()
		{
			return false;
		}

		/// <summary>
		/// Without a box collider both the size and the offset are zero, which makes the blast box
		/// empty.
		/// </summary>
		private Vector2 Size => boxCollider ? boxCollider.size : Vector2.zero;

		private Vector2 Offset => boxCollider ? boxCollider.offset : Vector2.zero;

		protected override void DrawGizmos()
		{
			base.DrawGizmos();

			// The collider is fetched again because gizmos can be drawn in the editor before
			// StartSetup has run.
			boxCollider = GetComponent<BoxCollider2D>();
			if (!boxCollider)
				return;

			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(Position + boxCollider.offset, boxCollider.size);
		}
	}
}
