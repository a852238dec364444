/*
 * A jump base state for NPCs, two dodge variants built on it, and a vanish state. State_NPCJump
 * picks a direction on entry, jumps, and moves along that direction at sprint speed. It changes to
 * Hesitate once the NPC has landed after at least 0.1 seconds; a non-NPC reverts at once. The
 * dodges aim their jumps from the camera and target positions, and can turn a jump into a ground
 * pound, or a landing into a sprint counter. State_PoofAway makes smoke, deactivates the actor and
 * queues an exit-stage event.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
	//base class with jumping functionality
	public class State_NPCJump : State<ActionType, Actor>
    {
        /// <summary>
        /// Set once per Enter from GetJumpVector and used as the move vector on every tick of that
        /// jump.
        /// </summary>
        protected Vector2 Dir { get; private set; }

        /// <summary>
        /// Only Front and Behind give a direction; any other value, including the default None,
        /// gives a zero vector.
        /// </summary>
        private Entity.AttackDirection direction;

		protected float jumpTimer;

		private float speedMultiplier;
		protected float jumpHeightMultiplier;

		private const float BASE_JUMP_HEIGHT = 0.5f;

        public State_NPCJump(float jumpHeightMultiplier = 1, Entity.AttackDirection dir = Entity.AttackDirection.None, float speedMultiplier = 1)
        {
            this.direction = dir;
			this.speedMultiplier = speedMultiplier;
			this.jumpHeightMultiplier = jumpHeightMultiplier;
        }

        public override void Enter(Actor owner)
        {
            // Landing is checked only after this has run down, so the state cannot end on the
            // ticks right after the jump starts, even if IsGrounded is still true.
            jumpTimer = 0.1f;
            // Computed before the jump call, so a subclass that changes the multiplier inside
            // GetJumpVector changes this jump.
            Dir = GetJumpVector(owner);

            // Jump height scales with jumpHeightMultiplier.
            owner.Jump(BASE_JUMP_HEIGHT * jumpHeightMultiplier);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            // Jump was already called in Enter, so a non-NPC still gets its jump before reverting
            // here.
            if (!npc) {
                owner.RevertToDefaultState();
                return;
            }
            
            // The speed is sprint speed times speedMultiplier; sprint speed 4 with multiplier 1.5
            // moves the NPC at 6 along Dir.
            owner.SetMoveVector(Dir, owner.SprintSpeed * speedMultiplier);

            if (jumpTimer <= 0 && owner.IsGrounded)
            {
                owner.ChangeState(ActionType.Hesitate);
            }

            jumpTimer -= deltaTime;
            owner.UpdateSpriteFlip(owner.ForwardDir.x);
        }

        public override void Exit(Actor owner)
        {
            // Clearing movement and sprint here keeps the next state from carrying on the jump's
            // motion.
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            owner.UpdateSprintState(false);
        }

        /// <summary>
        /// Front returns ForwardDir, Behind returns its negation, and anything else returns zero.
        /// The result is not normalized here.
        /// </summary>
        protected virtual Vector2 GetJumpVector(Actor owner)
        {
            switch (direction)
            {
                case Entity.AttackDirection.Front:
                    return owner.ForwardDir;
                case Entity.AttackDirection.Behind:
                    return -owner.ForwardDir;
                default:
                    return Vector2.zero;
            }
        }
    }

    //jump feature for Smart Bill
    public class State_NPCSmartDodge : State_NPCJump
    {
        /// <summary>
        /// Scaled by the NPC's confidence to get the chance of a counter on landing.
        /// </summary>
        private float counterChance01;

        private const float MIN_POUND_HEIGHT = 1.5f;

        public State_NPCSmartDodge(float jumpHeightMultiplier, float counterChance01, float speedMultiplier = 1) : base(jumpHeightMultiplier, Entity.AttackDirection.Behind, speedMultiplier)
        {
            this.counterChance01 = counterChance01;
        }

        public override void Enter(Actor owner)
        {
            base.Enter(owner);
            // The sprite is flipped against Dir.x, so the dodging NPC faces back the way it jumped
            // from.
            owner.UpdateSpriteFlip(-Dir.x);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (npc)
            {
                // A ground pound is taken mid-air once the jump offset is at least 1.5 and the
                // target is within 1. This is checked before the base landing check.
                if (!npc.IsGrounded && npc.GetYOffset(OffsetType.Jump) >= MIN_POUND_HEIGHT && npc.IsNear(npc.Target, 1))
                {
                    owner.ChangeState(ActionType.GroundPound);
                    return;
                }

                // The counter roll is made on a landing tick. If it fails, base.Execute changes to
                // Hesitate in the same tick.
                if (jumpTimer <= 0 && owner.IsGrounded && IsCounterAttack(npc))
                {
                    owner.ChangeState(ActionType.Sprint);
                    return;
                }
            }
            
            base.Execute(owner, deltaTime);
        }

        private bool IsCounterAttack(NPC npc)
        {
            // The chance is counterChance01 times the larger of the two confidence values. For
            // example, 0.5 with confidences 0.4 and 0.8 gives 0.4.
            float counterAttackChance = counterChance01 * Mathf.Max(npc.SprintConfidence01, npc.Confidence01);
            return Random.value <= counterAttackChance;
        }

        protected override Vector2 GetJumpVector(Actor owner)
		{
            if (!owner.IsInView)
            {
                // Off screen, the NPC jumps straight toward the camera with the vertical part
                // kept, and the vector is not normalized.
                return GameCamera.Position - owner.Position;
            }

            NPC npc = owner as NPC;
            if (!npc || !npc.Target)
            {
                return base.GetJumpVector(owner);
            }

            // dx is the NPC's horizontal gap to the camera. Example: NPC at x 2, camera at 0,
            // target at 5. The target gap of 3 is more than 2, so the NPC jumps away from the
            // target, to the left.
            float dx = Mathf.Abs(npc.Position.x - GameCamera.Position.x);

            if (Mathf.Abs(npc.Position.x - npc.Target.Position.x) > dx)
            { //if the player is farther away from the jumper than the camera

			    Vector2 dir = (owner.Position - npc.Target.Position).normalized;
                // y is zeroed after normalizing, so this vector can be shorter than 1 when the
                // target is above or below.
                dir.y = 0;
			    return dir;
            }

			// camDir is not normalized; its length equals the NPC's horizontal distance from the
			// camera.
			Vector2 camDir = GameCamera.Position - npc.Position;
            camDir.y = 0;

            return camDir;
		}
	}

    //A death state, but it makes it look like the Entity is just disappearing
    public class State_PoofAway : State<ActionType, Actor>
    {
        public State_PoofAway() {

        }

        /// <summary>
        /// Plays one smoke sound, puts plumes at the graphic position and graphic top point, and
        /// puts ten more at random points within one unit of the actor's position.
        /// </summary>
        private void EmitSmoke(Actor a)
        {
           ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.SmokePoof, a.GraphicPosition, 1, 1);

            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, a.GraphicPosition, 1);
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, a.GetGraphicTopPoint(), 1);

   
            for (int i = 0; i < 10; ++i)
            {
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, Random.insideUnitCircle + a.Position, 1);
            }
        }

        public override void Enter(Actor owner)
        {
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Smoke, deactivation and the exit-stage event all happen on the first Execute tick.
            EmitSmoke(owner);
            owner.gameObject.SetActive(false);
            EventManager.QueueGlobalEvent(new ExitStageEvent(this, owner));
        }

        public override void Exit(Actor owner)
        {
        }
    }

    //State_NPCJump
    public class State_RaccoonDodge : State_NPCJump
    {
        private bool shouldGroundPound = true;

        //be able to occasionally setup a counter attack
        private float counterChance01;

        private const float MIN_POUND_HEIGHT = 1.5f;

        /// <summary>
        /// Set only by the camera-facing branch of GetJumpVector and cleared on each Enter; while
        /// it is set, IsVulnerable reports false.
        /// </summary>
        private bool isInInvincibleState;

        /// <summary>
        /// The multiplier passed to the constructor, which Enter restores before each jump.
        /// </summary>
        private float baseJumpHeightMultiplier;

        public State_RaccoonDodge(float jumpHeightMultiplier, float counterChance01, float speedMultiplier = 1) : base(jumpHeightMultiplier, Entity.AttackDirection.Behind, speedMultiplier)
        {
            this.counterChance01 = counterChance01;
            this.baseJumpHeightMultiplier = jumpHeightMultiplier;
        }

        public override void Enter(Actor owner)
        {
            // Both resets must come before base.Enter, which calls GetJumpVector; that call may
            // set them again for this jump.
            isInInvincibleState = false;
            jumpHeightMultiplier = baseJumpHeightMultiplier;

            base.Enter(owner);
            owner.UpdateSpriteFlip(-Dir.x);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (npc)
            {
                if(shouldGroundPound){
                    if(GroundPoundChecks(npc)){
                        return;
                    }
                }
                
                // As in the smart dodge, one roll is made on a landing tick, and a failed roll
                // falls through to Hesitate in base.Execute.
                if (jumpTimer <= 0 && owner.IsGrounded && IsCounterAttack(npc))
                {
                    owner.ChangeState(ActionType.Sprint);
                    return;
                }
            }
            
            base.Execute(owner, deltaTime);
        }

        private bool IsCounterAttack(NPC npc)
        {
            float counterAttackChance = counterChance01 * Mathf.Max(npc.SprintConfidence01, npc.Confidence01);
            return Random.value <= counterAttackChance;
        }

        protected override Vector2 GetJumpVector(Actor owner)
		{
            // The off-screen and fallback branches leave the height multiplier and vulnerability
            // flag as Enter set them.
            if (!owner.IsInView)
            {
                return GameCamera.Position - owner.Position;
            }

            NPC npc = owner as NPC;
            if (!npc || !npc.Target)
            {
                return base.GetJumpVector(owner);
            }

            float dx = Mathf.Abs(npc.Position.x - GameCamera.Position.x);

            if (Mathf.Abs(npc.Position.x - npc.Target.Position.x) > dx)
            { //if the player is farther away from the jumper than the camera

			    Vector2 dir = (owner.Position - npc.Target.Position).normalized;
                dir.y = 0;
			    return dir;
            }

			Vector2 camDir = GameCamera.Position - npc.Position;
            camDir.y = 0;
            // Only this jump is three times as high: the next Enter puts the multiplier back.
            jumpHeightMultiplier = 3;
            isInInvincibleState = true;

            return camDir;
		}

        private bool GroundPoundChecks(NPC npc)
        {
            // Unlike the smart dodge, this checks that the target exists before the distance test.
            if (!npc.IsGrounded && npc.GetYOffset(OffsetType.Jump) >= MIN_POUND_HEIGHT && npc.Target && npc.IsNear(npc.Target, 1))
            {
                npc.ChangeState(ActionType.GroundPound);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The flag stays set from the camera-facing jump until the next Enter, through the landing
        /// as well.
        /// </summary>
        public override bool IsVulnerable => !isInInvincibleState && base.IsVulnerable;
    }
}
