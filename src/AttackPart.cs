/*
 * Describes one step of an Attack and runs it on the owning ActorMover. Initialise records the
 * mover and owning attack, collects every Hitbox beneath this part, including inactive ones, and
 * remembers the starting parent and local position. PerformCO starts the step: StartExecution
 * applies mover changes for main attacks and activates hitboxes. A frame loop then runs until the
 * duration elapses, while FixedUpdate moves projectile-style parts. Complete or Cancel leads to
 * EndExecution, which reverses those changes and restores parent and position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace WeldeMex
{
    public class AttackPart : MonoBehaviour
    {
        static bool VERBOSE = false;

#pragma warning disable 0649
        /// <summary>
        /// FormerlySerializedAs keeps clips saved under the old field name animation when assets
        /// load.
        /// </summary>
        [FormerlySerializedAs("animation")]
        public AnimationClip animationClip;

        [Header("Animation")]
        public float animationSpeed = 1.0f;

        [Header("Feedback")]
        public AttackNature nature;
        public AttackStrength strength;

        /// <summary>
        /// Compared with the owning Attack's per-part timer, which counts Time.deltaTime from the
        /// part's start; both window bounds are exclusive.
        /// </summary>
        public float endComboWindow = 1.0f;

        [FormerlySerializedAs("sfx")]
        public AudioClip customSfx;

        public bool separateSfx;

        [Header("Block")]

        [Tooltip("This attack blocks damage and push.")]
        public bool blocking;

        [Tooltip("This attack gets through blocking attacks.")]
        public bool unblockable;

        [Tooltip("This attack blocks damage and push, regardless of its nature.")]
        public bool invulnerable;

        [Header("Duration")]

        // Not taking into account animation time
        public float duration;

        /// <summary>
        /// When set, the duration loop never ends on its own; the part stops only when the Attack
        /// skips, cancels or ends it.
        /// </summary>
        public bool infiniteDuration;

        [Header("Controls")]
        public bool freezesMovements = true;
        /// <summary>
        /// The freeze, invulnerable and blocking flags are switched on in StartExecution and off in
        /// EndExecution, and only when the owning attack IsMain.
        /// </summary>
        public bool freezesAttacks = true;

        [Header("Combo")]
        public bool comboRequiresKey;
        public bool comboRequiresNotKey;
        public bool comboRequiresHit;
        public bool comboRequiresNotHit;
        public bool comboRequiresHurt;
        public bool comboRequiresNotHurt;

        /// <summary>
        /// Default 0, so the window opens on the first frame, once the timer is positive.
        /// </summary>
        public float startComboWindow;
        /// <summary>
        /// Read by the Attack for the part about to play: it clears an earlier combo break before
        /// this part's own requirements are tested.
        /// </summary>
        public bool resetsComboBreaking;

        [Header("Interrupt")]

        // THESE ARE PRE-EMPTIVE, not to be confused with comboRequirement
        public bool cancelledByHurt;   // pre-emptyvely cancelled attack (whole attack animation)

        public bool skippedByHit;      // skips this attacksegment, but not the entire attack
        public bool skippedByHurt;     // skips this attacksegment, but not the entire attack
        public bool skippedByLanding;  // skips this attacksegment, but not the entire attack
        /// <summary>
        /// Like the other skippedBy flags, this is tested every frame, and any poke during the part
        /// counts, in the window or not.
        /// </summary>
        public bool skippedByProjectilePlatformHit;

        /// <summary>
        /// Applied through mover.SetGravity at start for main attacks; EndExecution always turns
        /// gravity back on, whatever it was before.
        /// </summary>
        public bool affectedByGravity = true;

        [Header("Movement")]
        public Vector2 addedVelocity;
        /// <summary>
        /// The reset happens first and addedVelocity is added afterwards, so both can be combined
        /// on one part.
        /// </summary>
        public bool resetVelocity;

        [Tooltip("Passes thru small platforms")]
        public bool passesThruLedges;

        [Tooltip("Does not auto-stop at the edge")]
        public bool passesThruEdges;

        [Header("Override Params")]

        public BlowOverrideParams overrideParams;

        [Header("Projectile")]
        public bool followActor = true;

        /// <summary>
        /// Zero leaves the part unmoved by FixedUpdate. Otherwise it is turned to the actor's
        /// facing once, on the first physics step, and used as displacement per second. Homing
        /// keeps its magnitude as the speed.
        /// </summary>
        public Vector2 projectileVelocity;

        public bool homing = false;
        /// <summary>
        /// Chooses whether FixedUpdate moves, and StartExecution detaches, the whole Attack object
        /// or only this part.
        /// </summary>
        public bool movesWholeAttack = false;
#pragma warning restore 0649

        /// <summary>
        /// Built in Initialise with inactive objects included, so hitboxes on disabled objects are
        /// still activated and deactivated.
        /// </summary>
        private List<Hitbox> hitboxes;

        // Events
        public Action<AttackPart> onStart;

        public Action<AttackPart> onEnd;
        private bool _performing = false;

        //
        // Starting state
        //
        private Vector3 startLocalPosition;

        /// <summary>
        /// Captured once in Initialise. EndExecution puts the part back under startParent at
        /// startLocalPosition, undoing the detach done for parts that do not follow the actor.
        /// </summary>
        private Transform startParent;

        //
        // Others
        //
        private ActorMover mover;

        private Attack attack;

        [Header("Spawned")]
        public Attack spawnedAttackPrefab;

        public bool IsPerforming
        {
            get
            {
                return _performing;
            }
        }

        public bool IsRegistered
        {
            get;
            set;
        }

        /// <summary>
        /// Lets the Attack skip combo checks; true only when none of the five flags tested here is
        /// set.
        /// </summary>
        public bool AlwaysConnects
        {
            get
            {
                if (comboRequiresKey)
                {
                    return false;
                }

                if (comboRequiresHit)
                {
                    return false;
                }

                if (comboRequiresNotHit)
                {
                    return false;
                }

                if (comboRequiresHurt)
                {
                    return false;
                }

                if (comboRequiresNotHurt)
                {
                    return false;
                }

                return true;
            }
        }

        public Attack Attack {
            get {
                return attack;
            }
        }

        public void Initialise(ActorMover mover, Attack attack)
        {
            this.mover = mover;
            this.attack = attack;
            this.hitboxes = new List<Hitbox>();

            foreach (var hitbox in GetComponentsInChildren<Hitbox>(true))
            {
                hitboxes.Add(hitbox);
                hitbox.Initialise(this);
            }

            startLocalPosition = transform.localPosition;
            startParent = transform.parent;
        }

        /// <summary>
        /// Zero doubles as "not yet computed". EndExecution clears both fields, so the next
        /// execution re-reads facing and picks a new target.
        /// </summary>
        Vector2 currentVelocity = Vector2.zero;
        ActorMover enemyTargetActor;

        /// <summary>
        /// Moves projectile parts at physics rate while performing, by setting the transform
        /// position directly.
        /// </summary>
        private void FixedUpdate()
        {
            if (!_performing)
            {
                return;
            }

            if (projectileVelocity != Vector2.zero)
            {
                if (currentVelocity == Vector2.zero)
                {
                    currentVelocity = mover.MatchFacing(projectileVelocity);
                }

                if (homing)
                {
                    // A search happens only while no target is held, so a found target is kept for
                    // the rest of the execution. In team mode the target is the closest actor of
                    // another team; otherwise it is the closest actor other than this one's
                    // player.
                    if (enemyTargetActor == null)
                    {
                        if (GameController.I.MatchConfigManager.TeamsAreEnabled)
                        {
                            enemyTargetActor = MatchController.I.actorsController.GetClosestActorNotOfTeam(transform.position, Actor.teamNumber);
                        }
                        else
                        {
                            enemyTargetActor = MatchController.I.actorsController.GetClosestActorNotMe(transform.position, Actor.playerNumber);
                        }

                    }

                    // With no target, for example when no other actor exists, the course is kept.
                    if (enemyTargetActor != null)
                    {
                        // Re-aims every step at the target's current position at the original
                        // speed: projectileVelocity (3, 4) gives speed 5 toward the target.
                        currentVelocity = (enemyTargetActor.transform.position - transform.position).normalized * projectileVelocity.magnitude;
                    }
                }

                Transform moveTarget = movesWholeAttack ? attack.transform : this.transform;

                // fixedDeltaTime matches FixedUpdate: at 0.02 s per step and a velocity of (5, 0),
                // the part moves 0.1 units per step.
                moveTarget.position += (Vector3)(Time.fixedDeltaTime * currentVelocity);
            }
        }

        public ActorMover Actor
        {
            get
            {
                return mover;
            }
        }

        public AttackDamageType GetDamageType(CharacterConfig cCfg)
        {
            return cCfg.GetDamageType(this);
        }

        /// <summary>
        /// Runs ActualPerformCO as its own coroutine on this component and waits for it. Stopping
        /// this wrapper from the Attack leaves the inner loop running until EndExecution calls
        /// StopAllCoroutines here.
        /// </summary>
        public IEnumerator PerformCO(AttackParams attackParams)
        {
            yield return this.StartCoroutine(ActualPerformCO(attackParams));
        }

        IEnumerator ActualPerformCO(AttackParams attackParams)
        {
            StartExecution();
            float lifeTime = 0;

            // With duration 0 and infiniteDuration off, the loop body never runs. _performing
            // turns true and false in the same step, the Attack's wait loop never iterates, and
            // the part completes in the frame it started.
            while (infiniteDuration || lifeTime < duration)
            {
                lifeTime += Time.deltaTime;

                // Adds each frame's delta to the attack-wide BuildUpTime, which EndAttack resets
                // to 0.
                if (buildingUp)
                {
                    attack.BuildUpTime += Time.deltaTime;
                }

                yield return null;
            }

            // Clearing the flag lets the Attack's wait loop exit; mover state and hitboxes stay as
            // they are until Complete runs EndExecution.
            _performing = false;
        }

        [Header("Facing")]

        public bool invertFacing;
        public bool forceFacing;
        public Facing facing;

        [Header("BuildUp")]

        [Tooltip("During its duration, this will build up the attack's strength")]
        public bool buildingUp;

        /// <summary>
        /// Cleared at both start and end, so each hurtable can be recorded once per execution.
        /// </summary>
        HashSet<IHurtable> hitHurtables = new HashSet<IHurtable>();

        void StartExecution()
        {
            hitHurtables.Clear();

            // Position is reset before detaching. SetParent(null) keeps the world position, so a
            // detached part starts at its usual offset from the actor.
            transform.localPosition = startLocalPosition;

            if (!followActor)
            {
                if (movesWholeAttack)
                {
                    attack.transform.SetParent(null);
                }
                else
                {
                    transform.SetParent(null);
                }
            }

            _performing = true;

            if (VERBOSE)
            {
                Debug.Log("START " + name);
            }

            if (onStart != null)
            {
                onStart(this);
            }

            // Only main attacks change the mover; a non-main attack still activates its hitboxes
            // below.
            if (attack.IsMain)
            {
                if (freezesMovements)
                    mover.frozenMovements.On = true;

                if (freezesAttacks)
                    mover.frozenAttacks.On = true;

                if (invulnerable)
                    mover.Invulnerable.On = true;

                if (blocking)
                    mover.Blocking.On = true;

                if (resetVelocity)
                {
                    mover.ResetVelocity();
                }

                if (invertFacing)
                {
                    mover.InvertFacing();
                }

                if (forceFacing)
                {
                    mover.SetFacing(facing);
                }

                mover.SetGravity(affectedByGravity);

                if (addedVelocity != Vector2.zero)
                {
                    mover.AddVelocity(addedVelocity);
                }
            }

            foreach (var hitbox in hitboxes)
            {
                hitbox.Activate();
            }
        }

        /// <summary>
        /// StopAllCoroutines ends ActualPerformCO if it is still running, as when a part is skipped
        /// or cancelled early.
        /// </summary>
        void EndExecution()
        {
            StopAllCoroutines();

            _performing = false;
            currentVelocity = Vector2.zero;
            enemyTargetActor = null;

            // SetParent keeps the world position, so localPosition is set afterwards to put the
            // part back at its start offset.
            transform.SetParent(startParent);
            transform.localPosition = startLocalPosition;

            foreach (var hitbox in hitboxes)
            {
                hitbox.Deactivate();
            }

            if (attack.IsMain)
            {
                if (freezesMovements)
                    mover.frozenMovements.On = false;

                if (freezesAttacks)
                    mover.frozenAttacks.On = false;

                if (invulnerable)
                    mover.Invulnerable.On = false;

                if (blocking)
                    mover.Blocking.On = false;

                // Gravity is forced on rather than restored to a saved value.
                mover.SetGravity(true);
            }

            if (VERBOSE)
            {
                Debug.Log("END " + name);
            }

            if (onEnd != null)
            {
                onEnd(this);
            }

            hitHurtables.Clear();
        }

        /// <summary>
        /// Identical to Complete: both reach EndExecution.
        /// </summary>
        public void Cancel()
        {
            Complete();
        }

        public void Complete()
        {
            EndExecution();
        }

        /// <summary>
        /// Clears only the performing flag and the hitboxes; mover flags, parent and position are
        /// left as they are.
        /// </summary>
        public void ResetState()
        {
            _performing = false;

            foreach (var hitbox in hitboxes)
            {
                hitbox.Deactivate();
            }
        }

        /// <summary>
        /// Backed by a HashSet, so adding a hurtable that is already present leaves the set
        /// unchanged.
        /// </summary>
        public bool AlreadyHit(IHurtable hurtable)
        {
            return hitHurtables.Contains(hurtable);
        }

        public void AddHit(IHurtable hurtable)
        {
            hitHurtables.Add(hurtable);
        }
    }
}
