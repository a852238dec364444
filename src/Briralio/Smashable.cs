using System;
using UnityEngine;
using ATTRIB = UnityEngine.SerializeField;
using SPACE = UnityEngine.SpaceAttribute;
using HEADER = UnityEngine.HeaderAttribute;

namespace Briralio
{
    /// <summary>
    /// The thing you break.
    /// </summary>
    public class Smashable : Prop
    {
        [HEADER("Smashable")]
        [ATTRIB] private Pickup pickupPrefab;

       [Serializable]
        public class DamageStages
        {
            /// <summary>
            /// Each sprite represents the health remaining. 
            /// Less remaining health means we pull from a lower index in this array.
            /// </summary>
            public Sprite[] damageStageSprites = default;
            public Sprite destroyedSprite;

            /// <summary>
            /// Maps health to a sprite index, e.g. 4 sprites at 0.5 health gives (int)(3 * 0.5) =
            /// 1; a full health uses the last sprite.
            /// </summary>
            public Sprite GetValidSprite(float hp01)
            {
                hp01 = Mathf.Clamp01(hp01);

                // An empty sprite array makes the clamp's upper bound -1, so indexing fails.
                var spriteIndex = (int)((damageStageSprites.Length -1) * hp01);
                spriteIndex= Mathf.Clamp(spriteIndex, 0, damageStageSprites.Length -1);
                return damageStageSprites[spriteIndex];
            }
        }

        [SPACE, ATTRIB] private SoundType hitSoundType;
        [ATTRIB] private SoundType koSoundType;
        [SPACE, ATTRIB] private DamageStages damageStages;
        [SPACE, ATTRIB] int hitParticleCount = 5;

        public override void Hit(DamageInfo damageInfo)
        {
            if (!IsAlive)
                return;

            // Don't have to worry about direction here, particles are symmetrical
            ServiceLocator<ParticleFXProvider>.GetService()
                          .EnqueueEffect(ParticleType.Debris, Position, hitParticleCount);

            base.Hit(damageInfo);

            // Pickup spawns only on the hit that ends the prop's life, since dead props return
            // early. Otherwise the sprite shows the stage of the health left after this hit.
            if (!IsAlive)
                SpawnPickup(damageInfo.attacker.Position);
            else
                m_Avatar.UpdateSprite(damageStages.GetValidSprite(Health01));
        }

        protected override void PlayHitSound(SoundType type, bool isKnockdown = false)
        {
            ServiceLocator<SFXProvider>.GetService()
                          .EnqueueSound(hitSoundType, Position);
        }

        internal override void PlayKnockOutSound()
        {
            ServiceLocator<SFXProvider>.GetService()
                          .EnqueueSound(koSoundType, Position);
        }

        /// <summary>
        /// Death does not call the base method; it shows the destroyed sprite in place of the
        /// avatar.
        /// </summary>
        internal override void Death()
        {
            EventManager.QueueGlobalEvent(new DeathEvent(this, this));

            ServiceLocator<ParticleFXProvider>.GetService()
                          .EnqueueEffect(ParticleType.Debris, Position, hitParticleCount);

            m_Avatar.UpdateSprite(null);
            m_Renderer.sprite = damageStages.destroyedSprite;
            m_Renderer.color = Color.white;
        }

        void SpawnPickup(Vector2 source)
        {
            if (!pickupPrefab)
                return;

            var pickup = Instantiate(pickupPrefab, transform.position, Quaternion.identity);
            // Pickup faces relative to the attacker's side of the prop.
            pickup.UpdateSpriteFlip(source.x - Position.x);
            pickup.EnterStage(EnterStageType.SpringForth);
            pickup.AddOffset(OffsetType.Jump, GetYOffset());
        }
    }
}
