/*
 * Inspector-edited asset of actor tuning values, grouped by Header attributes into air, locked,
 * ground, jumping, out-of-control, attack, time scale, health, stagger and animation sections.
 * CreateAssetMenu lets instances be made from the asset menu. When an Attack has a
 * customActorConfig, it swaps that whole asset into mover.aCfg while it runs and puts the previous
 * one back when it ends. Many fields are ToggledFloat values given plain float defaults.
 */
using UnityEngine;

namespace WeldeMex
{
    [CreateAssetMenu]
    public class ActorConfig : ScriptableObject
    {
        public bool applyFacingWithoutMovementControl = false;

#pragma warning disable 0649

        //
        // Air movements
        //
        [Header("Air Movement")]
        public float airDrag;

        public float airAccelYUp;
        public float airAccelYDown;

        public bool upHitResetsVerticalVelocity;

        /// <summary>
        /// Serializable, so the JumpParameters held in baseJumps and in wallJump are edited inline
        /// in the inspector. Their declared defaults are an impulse of 10, straight up, with a
        /// control factor of 0.2.
        /// </summary>
        [System.Serializable]
        public class JumpParameters
        {
            public bool directionalControl;
            public float impulse = 10;
            public Vector2 direction = Vector2.up;
            public float directionalControlFactor = 0.2f;
        }

        public JumpParameters[] baseJumps;
        public JumpParameters wallJump;

        public bool jumpBreaksFalling;
        public bool jumpBreaksDirection;

        public Attack[] availableAttacks;

        /// <summary>
        /// Although a comment block sits in between, this Header still attaches to lockedTimeScale,
        /// the next field declaration.
        /// </summary>
        [Header("Status: Locked")]

        //
        // Locked
        //
        public float lockedTimeScale;

        public float lockedAnimationTimeScale;
        public float attackInAnimCrossTime;
        public float hurtInAnimCrossTime;

        public AnimationClip groundHurtAnimation;
        public AnimationClip aerialHurtAnimation;

        //
        // Ground movements
        //
        [Header("Ground Movement")]

        public float maxGroundSpeedX = 5;
        public float groundAccelX = 10;
        public float groundDragX = 0.99f;
        public float staticDragX = 0.99f;
        public float velocityForStill = 0.2f;
        public bool canStopAtEdges = true;
        public bool canDescendLedges = true;
        /// <summary>
        /// ToggledFloat fields are initialised from float literals, which relies on an implicit
        /// conversion from float to ToggledFloat.
        /// </summary>
        public ToggledFloat ledgeDescentDelay = 0.1f;
        public bool applyDragWithoutMovementControl = true;

        public float airAccelX = 5;
        public float gravityForce = 10;

        public float maxLateralSpeedAir = 5;
        public ToggledFloat maxFallingSpeed = 5;
        public ToggledFloat maxRisingSpeed = 12;

        public bool stopLateralMovementOnLanding = true;
        public ToggledFloat movementCooldownAfterLanding = 0.2f;

        public ToggledFloat maxAllowedSpeedMagnitude = 100;

        public ToggledFloat wallHuggingDrag = 0.5f;
        public ToggledFloat wallLatchTime = 0.5f;

        //
        // Jumping
        //
        [Header("Jumping")]
        public int maxJumps = 2;

        public bool airCountsAsFirstJump = true;

        public ToggledFloat jumpInputLagMS = 100.0f;

        //
        // Out of control / blow FX
        //
        [Header("Out of control")]

        public bool allowOutOfControlMinorAirMovement = true;
        public float outOfControlAirAccelX = 5;
        public float outOfControlAirAccelY = 5;

        public ToggledFloat impactFriction = 0.9f;

        public ToggledFloat bouncePauseFactor = 1.0f;

        public float badLandingSpeed = 15f;
        public ToggledFloat badLandingPause = 0.5f;
        public float outOfControlSpeedMagnitude = 20;
        public float outOfControlImpulseToTime = 0.1f;
        public ToggledFloat outOfControlDrag = 0.5f;

        public bool outOfControlGravity = true;

        //
        // Attacks
        //
        [Header("Attacks")]

        public bool attacksEnabled = true;

        public float chargeThreshold = 0.1f;
        public float chargeMax = 1;
        public ToggledFloat attacksInputLagMS = 100.0f;

        //
        // Time scale
        //
        [Header("Time Scale")]

        public float timeScale = 1;

        //
        // Status - Health
        //
        [Header("Status - Health")]

        public float respawnInvulnerabilityPeriod = 1f;
        public float damageToPushFactor = 0.1f;

        public float damageReductionPercent = 1f;
        public float pushReductionPercent = 1f;

        [Header("Status: Stagger")]

        public ToggledFloat hurtStaggerTime = 0.2f;

        public ToggledFloat hitLockedTime = 0.2f;
        public ToggledFloat hitLockedDamageMultiplier = 0.0f;

        public ToggledFloat hurtLockedTime = 0.2f;
        public ToggledFloat hurtLockedDamageMultiplier = 0.0f;

        [Header("Animations")]

        public float defaultAnimCrossTime = 0.2f;
        public float attackOutAnimCrossTime = 0.2f;
#pragma warning restore 0649
    }
}
