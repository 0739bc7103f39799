/*
 * Runs one attack as an ordered chain of AttackPart children for an ActorMover. Initialise must
 * come first: it stores the mover, registers every child part, keeps the direct children as the
 * main sequence and hooks the landing and out-of-control events. Perform applies the jump rules,
 * then starts a coroutine that plays the main parts one after another. On each frame that
 * coroutine tracks the part's combo window and tests the skip and cancel conditions. Outside code
 * reports key, hit, hurt, landing and platform events through the PokeWith methods, which set
 * ComboRequirement flags used for skipping, cancelling and combo breaking between parts.
 * StartAttack and EndAttack bracket each performance with config swapping and the onStart and
 * onEnd events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace WeldeMex
{
    public partial class Attack : MonoBehaviour
    {
        /// <summary>
        /// These switches are static, so they apply to every Attack at once. The two VERBOSE flags
        /// only gate Debug.Log calls, while VISUAL_DEBUG adds and removes a highlighter component
        /// on each played part.
        /// </summary>
        public static bool VERBOSE_POKES = false;
        public static bool VERBOSE_ATTACKS = false;
        public static bool VISUAL_DEBUG = true;

        public AttackTrigger trigger;

#pragma warning disable 0649
        [Header("Charge")]

        // when performing, plays the charging animation for this attack
        public AnimationClip chargingAnimation;

        public bool canTriggerOnlyAfterMaxCharge;
        public bool autoTriggerAtMaxCharge;

        [Header("Jumping")]

        // if true, this attack increases the Mover's jump counter
        public bool countsAsJump;
        /// <summary>
        /// Perform applies these in order: eatsAllJumps wins over countsAsJump, and
        /// resetsJumpsCounter runs last. An attack with both eatsAllJumps and resetsJumpsCounter
        /// therefore ends with the counter reset.
        /// </summary>
        public bool eatsAllJumps;
        public bool requiresAvailableJump;
        public bool onlyOncePerFlight;
        public bool resetsJumpsCounter;

        [Header("Animation")]

        public bool animationMatchFacing;
        public float customOutAnimCrossTime;

        [Header("SFX")]

        public AudioClip customSfx;

        [Tooltip("If true, this SFX is separated from the others and won't auto-stop when another one is played.")]
        public bool noAutoStopSfx;

        [Header("Duration")]

        [Tooltip("Will loop forever until canceled")]
        public bool looping;

        public bool stopsAnimOnEnd = true;

        // If enabled, sets the number of loops. Otherwise loops forever until canceled
        public ToggledInt maxLoops = 0;

        [Header("Special")]

        [Tooltip("When this attack is executed, switch to this config.")]
        public ActorConfig customActorConfig;
#pragma warning restore 0649

        #region RUNTIME
        /// <summary>
        /// Set by Initialise; Perform and the sequence dereference it, so Initialise must run
        /// before the first Perform.
        /// </summary>
        ActorMover mover;

        //
        // Events
        //

        public Action<Attack> onStart;
        /// <summary>
        /// Raised by StartAttack and EndAttack. The _destroyed guard lets onEnd fire once per
        /// performance, even if EndAttack is reached twice.
        /// </summary>
        public Action<Attack> onEnd;
        public Action<AttackPart> onPartStart;
        public Action<AttackPart> onPartEnd;

        //
        // Runtime state
        //
        bool _performing = false;
        bool _destroyed = false;

        /// <summary>
        /// Attack-wide total of frame time added by parts marked buildingUp; EndAttack sets it back
        /// to 0. It stays public but hidden from the inspector.
        /// </summary>
        [HideInInspector]
        public float BuildUpTime = 0;

        /// <summary>
        /// Holds only direct children, in GetComponentsInChildren order, which is therefore the
        /// play order.
        /// </summary>
        private List<AttackPart> mainSequenceParts = new List<AttackPart>();

        public bool IsPerforming
        {
            get
            {
                return _performing;
            }
        }

        //
        // Combo requirements
        //
        class ComboRequirement
        {
            /// <summary>
            /// hasPoked records any poke during the current part, while hasPokedInComboWindow
            /// records only pokes made while the window was open. Both are cleared when the next
            /// part starts playing.
            /// </summary>
            public bool hasPoked = false;
            public bool hasPokedInComboWindow = false;

            public ComboRequirement()
            {
            }

            public void Reset()
            {
                hasPoked = false;
                hasPokedInComboWindow = false;
            }
        }

        /// <summary>
        /// One requirement per signal source. Initialise collects all six into allComboRequirements
        /// so the per-part reset covers them; until then that list is empty.
        /// </summary>
        private ComboRequirement keyRequirement = new ComboRequirement();
        private ComboRequirement hurtRequirement = new ComboRequirement();
        private ComboRequirement projectilePlatformHitRequirement = new ComboRequirement();
        private ComboRequirement hitRequirement = new ComboRequirement();
        private ComboRequirement landingRequirement = new ComboRequirement();
        private ComboRequirement outOfControlRequirement = new ComboRequirement();
        private List<ComboRequirement> allComboRequirements = new List<ComboRequirement>();

        public void Initialise(ActorMover mover)
        {
            this.mover = mover;

            // Without the includeInactive argument, parts on inactive objects are not returned. A
            // part on this object itself, or on a deeper descendant, is registered but kept out of
            // the main sequence.
            var parts = this.GetComponentsInChildren<AttackPart>();

            foreach (var part in parts)
            {
                RegisterAttackPart(part);

                // First layer children are considered part of the main sequence
                if (part.transform.parent != this.transform)
                {
                    continue;
                }

                mainSequenceParts.Add(part);
            }

            allComboRequirements.Add(keyRequirement);
            allComboRequirements.Add(hurtRequirement);
            allComboRequirements.Add(projectilePlatformHitRequirement);
            allComboRequirements.Add(hitRequirement);
            allComboRequirements.Add(landingRequirement);
            allComboRequirements.Add(outOfControlRequirement);

            // Each call adds new handlers and appends to both lists again, so Initialise is meant
            // to run once per Attack.
            mover.onLanding += () =>
            {
                _alreadyPerformedThisFlight = false;
            };

            // Sets the flag directly, whether or not the attack is performing and regardless of
            // the window. The next poll then cancels the playing part. A poke arriving between
            // parts is wiped by the reset at the next part's start.
            mover.onOutOfControl += () =>
            {
                outOfControlRequirement.hasPoked = true;
            };
        }

        /// <summary>
        /// Resets the main parts and stops every coroutine on this component. It neither restores
        /// mover.aCfg nor raises onEnd.
        /// </summary>
        public void ResetState()
        {
            foreach (var part in mainSequenceParts)
            {
                part.ResetState();
            }

            StopAllCoroutines();

            _performing = false;
            _alreadyPerformedThisFlight = false;
            _destroyed = false;
        }

        /// <summary>
        /// Window membership comes from isInComboWindow as last set by the sequence loop, so it
        /// lags by at most one frame.
        /// </summary>
        void Poke(ComboRequirement comboReq)
        {
            comboReq.hasPoked = true;

            if (isInComboWindow)
            {
                comboReq.hasPokedInComboWindow = true;
            }
        }

        /// <summary>
        /// All five PokeWith methods share this shape: ignored unless performing, optionally
        /// logged, then routed to their own requirement.
        /// </summary>
        public void PokeWithKey()
        {
            if (!_performing)
            {
                return;
            }

            if (VERBOSE_POKES)
            {
                Debug.Log("Poke with KEY");
            }

            Poke(keyRequirement);
        }

        public void PokeWithHit()
        {
            if (!_performing)
            {
                return;
            }

            if (VERBOSE_POKES)
            {
                Debug.Log("Poke with HIT");
            }

            Poke(hitRequirement);
        }

        public void PokeWithLanding()
        {
            if (!_performing)
            {
                return;
            }

            if (VERBOSE_POKES)
            {
                Debug.Log("Poke with LANDING");
            }

            Poke(landingRequirement);
        }

        public void PokeWithHurt()
        {
            if (!_performing)
            {
                return;
            }

            if (VERBOSE_POKES)
            {
                Debug.Log("Poke with HURT");
            }

            Poke(hurtRequirement);
        }

        public void PokeWithProjectilePlatformHit()
        {
            if (!_performing)
            {
                return;
            }

            if (VERBOSE_POKES)
            {
                Debug.Log("Poke with ProjectilePlatformHit");
            }

            Poke(projectilePlatformHitRequirement);
        }

        /// <summary>
        /// Set by every Perform that passes the gates and cleared on landing and by ResetState; it
        /// is consulted only when onlyOncePerFlight is set.
        /// </summary>
        bool _alreadyPerformedThisFlight = false;

        /// <summary>
        /// Saved only when customActorConfig is set, so EndAttack restores it under the same
        /// condition.
        /// </summary>
        ActorConfig previousActorConfig = null;

        /// <summary>
        /// Recomputed each frame while a part plays and cleared once the part ends, so pokes
        /// between parts never count as in-window.
        /// </summary>
        bool isInComboWindow = false;
        AttackPart currentPlayingAttackPart = null;

        /// <summary>
        /// Kept so the playing part's wrapper coroutine can be stopped on skip, cancel or
        /// EndAttack.
        /// </summary>
        Coroutine currentAttackPartPerformCO = null;
        public AttackPart CurrentAttackPart
        {
            get
            {
                return currentPlayingAttackPart;
            }
        }

        /// <summary>
        /// Read by AttackPart to decide whether a part may change the mover's freeze, gravity,
        /// facing and velocity.
        /// </summary>
        public bool IsMain
        {
            get;
            set;
        }

        /// <summary>
        /// When true, EndAttack destroys this attack's GameObject.
        /// </summary>
        public bool IsSpawned
        {
            get;
            set;
        }

        /// <summary>
        /// A failed gate returns silently, with no events raised and no jump change. Nothing here
        /// checks IsPerforming, so callers decide whether a new call may overlap a running
        /// sequence.
        /// </summary>
        public void Perform(AttackParams attackParams)
        {
            if (onlyOncePerFlight && _alreadyPerformedThisFlight)
            {
                return;
            }

            if (requiresAvailableJump && mover.IsOutOfJumps)
            {
                return;
            }

            if (eatsAllJumps)
            {
                mover.JumpsHandler.ForceJumpCounterToMax();
            }
            else if (countsAsJump)
            {
                mover.JumpsHandler.IncreaseJumpCounter();
            }

            if (resetsJumpsCounter)
            {
                mover.JumpsHandler.ResetJumpCounter();
            }

            _alreadyPerformedThisFlight = true;

            StartCoroutine(PerformMainSequenceCO(attackParams));
        }

        /// <summary>
        /// Plays main sequence parts in order. Once the combo breaks, later parts are skipped until
        /// one with resetsComboBreaking is reached. Loops only when looping is set and a pass ends
        /// with the combo unbroken, and stops after maxLoops passes when that is enabled.
        /// </summary>
        IEnumerator PerformMainSequenceCO(AttackParams attackParams)
        {
            StartAttack();

            // Persists across parts and loop passes, so a break stays in force until a part with
            // resetsComboBreaking comes up.
            bool comboBroken = false;

            int nLoops = 0;
            do
            {
                for (int i = 0; i < mainSequenceParts.Count; ++i)
                {
                    var part = mainSequenceParts[i];

                    if (VERBOSE_ATTACKS)
                    {
                        Debug.Log("Attack " + name + " part: " + i);
                    }

                    if (comboBroken)
                    {
                        if (VERBOSE_ATTACKS)
                        {
                            Debug.Log("Broken combo, skipping this part.");
                        }
                    }
                    else
                    {
                        // Per-part timer in scaled frame time. The first increment happens before
                        // the first yield, so the first window test already sees one frame's
                        // delta.
                        float attackTimer = 0f;

                        // Clearing happens only when a part actually plays; a skipped part leaves
                        // the flags from the last played part.
                        allComboRequirements.ForEach((ComboRequirement c) => c.Reset());

                        if (part.spawnedAttackPrefab != null)
                        {
                            // The spawned attack is started before this part's own execution
                            // begins.
                            mover.AttackHandler.PerformCustomAttack(part.spawnedAttackPrefab, true);
                        }

                        var playingPart = SetupPlayingPart(part);

#pragma warning disable 0162
                        if (VISUAL_DEBUG)
                        {
                            EnableHiglight(playingPart);
                        }
#pragma warning restore 0162

                        currentPlayingAttackPart = playingPart;

                        // The wrapper runs on this Attack, but PerformCO starts the inner loop on
                        // the part itself. Stopping this handle therefore does not stop that inner
                        // loop; the part's EndExecution does.
                        currentAttackPartPerformCO = StartCoroutine(playingPart.PerformCO(attackParams));

                        bool cancelAttack = false;

                        while (playingPart.IsPerforming)
                        {
                            attackTimer += Time.deltaTime;

                            // Both bounds are exclusive. With startComboWindow 0.2 and
                            // endComboWindow 1.0, the window is open only for timer values
                            // strictly between them. A part lasting under 0.2 s never opens it, so
                            // a next part needing a key breaks the combo.
                            isInComboWindow = attackTimer > playingPart.startComboWindow && attackTimer < playingPart.endComboWindow;

                            bool skipAttackPart = CheckSkip(playingPart);
                            cancelAttack = CheckCancel(playingPart);

                            // Skip moves on to the next part; cancel ends the whole attack after
                            // the part has been completed below.
                            if (skipAttackPart || cancelAttack)
                            {
                                StopCoroutine(currentAttackPartPerformCO);
                                break;
                            }

                            yield return null;
                        }

                        isInComboWindow = false;

                        // Runs on natural finish, skip and cancel alike; it is what releases mover
                        // flags and deactivates hitboxes.
                        playingPart.Complete();
                        currentPlayingAttackPart = null;

#pragma warning disable 0162
                        if (VISUAL_DEBUG)
                        {
                            DisableHighlight(playingPart);
                        }
#pragma warning restore 0162

                        // currentPlayingAttackPart was already cleared, so Cancel only reaches
                        // EndAttack here.
                        if (cancelAttack)
                        {
                            if (VERBOSE_ATTACKS)
                            {
                                Debug.Log("Attack pre-emptive cancel - ATTACK CANCELED!");
                            }

                            Cancel();
                            break;
                        }
                    }

                    // Parts are checked one ahead. With parts A, B and C, where B has
                    // comboRequiresKey and C has resetsComboBreaking: no key poke inside A's
                    // window breaks the combo and B is skipped. C then clears the break and plays
                    // if its own rules pass against the flags left by A. The first part of a pass
                    // is never checked.
                    AttackPart nextAttackPart = i < (mainSequenceParts.Count - 1) ? mainSequenceParts[i + 1] : null;

                    if (nextAttackPart != null)
                    {
                        if (nextAttackPart.resetsComboBreaking)
                        {
                            comboBroken = false;
                        }

                        comboBroken = comboBroken || DetectComboBreaking(nextAttackPart);

                        if (comboBroken && VERBOSE_ATTACKS)
                        {
                            Debug.Log("Attack - COMBO BROKEN!");
                        }
                    }
                }

                // The condition is tested after each pass, so the sequence plays at least once.
                // With looping and maxLoops enabled at 3, the test after the third pass (nLoops 3)
                // stops it; enabled at 0 or 1, it plays once.
                nLoops++;

            } while (looping && !comboBroken && (maxLoops.Off || nLoops < maxLoops.Value));

            EndAttack();
        }

        /// <summary>
        /// Only the config reference is swapped; the previous one is kept for EndAttack.
        /// </summary>
        void StartAttack()
        {
            if (customActorConfig != null)
            {
                previousActorConfig = mover.aCfg;
                mover.aCfg = customActorConfig;
            }

            _destroyed = false;
            _performing = true;

            onStart.Trigger(this);
        }

        /// <summary>
        /// Destroy on a spawned attack takes effect only at frame end, so the rest of this method
        /// still runs. _performing clears only after onEnd, so handlers still see IsPerforming
        /// true. This method does not complete the playing part; Cancel does that first.
        /// </summary>
        void EndAttack()
        {
            if (_destroyed)
            {
                return;
            }

            _destroyed = true;

            if (customActorConfig != null)
            {
                mover.aCfg = previousActorConfig;
            }

            BuildUpTime = 0;

            if (IsSpawned)
            {
                Destroy(gameObject);
            }

            // Stops the sequence coroutine and every part wrapper started from this component.
            StopAllCoroutines();

            if (currentAttackPartPerformCO != null)
            {
                StopCoroutine(currentAttackPartPerformCO);
            }

            onEnd.Trigger(this);

            _performing = false;
        }

        AttackPart SetupPlayingPart(AttackPart part)
        {
            var playingPart = part;

            if (!playingPart.IsRegistered)
            {
                RegisterAttackPart(playingPart);
            }
            return playingPart;
        }

        /// <summary>
        /// Hurt cancels only parts opted in with cancelledByHurt, but an out-of-control poke
        /// cancels any part. Both read hasPoked, so a poke outside the window still counts.
        /// </summary>
        bool CheckCancel(AttackPart currentPart)
        {
            bool cancel = false;

            if (currentPart.cancelledByHurt)
            {
                if (hurtRequirement.hasPoked)
                {
                    if (VERBOSE_ATTACKS)
                    {
                        Debug.Log("INTERRUPTED BY HURT: cancel!");
                    }
                    cancel = true;
                }
            }

            if (outOfControlRequirement.hasPoked)
            {
                if (VERBOSE_ATTACKS)
                {
                    Debug.Log("INTERRUPTED BY OUT OF CONTROL: cancel!");
                }

                cancel = true;
            }

            return cancel;
        }

        /// <summary>
        /// Each opted-in signal is tested on its own, and any single match skips; only this part
        /// ends, and the sequence goes on to the combo check for the next one.
        /// </summary>
        bool CheckSkip(AttackPart part)
        {
            bool skip = false;

            if (part.skippedByHit && hitRequirement.hasPoked)
            {
                skip = true;

                if (VERBOSE_ATTACKS)
                {
                    Debug.Log("INTERRUPTED BY HIT: skip!");
                }
            }
            if (part.skippedByHurt && hurtRequirement.hasPoked)
            {
                skip = true;

                if (VERBOSE_ATTACKS)
                {
                    Debug.Log("INTERRUPTED BY HURT: skip!");
                }
            }
            if (part.skippedByLanding && landingRequirement.hasPoked)
            {
                skip = true;

                if (VERBOSE_ATTACKS)
                {
                    Debug.Log("INTERRUPTED BY LANDING: skip!");
                }
            }
            if (part.skippedByProjectilePlatformHit && projectilePlatformHitRequirement.hasPoked)
            {
                if (VERBOSE_ATTACKS)
                {
                    Debug.Log("INTERRUPTED BY projectilePlatformHit: skip!");
                }

                skip = true;
            }

            return skip;
        }

#pragma warning disable 0162

        /// <summary>
        /// Completes the playing part first, so its mover flags and hitboxes are released, then
        /// ends the attack.
        /// </summary>
        public void Cancel()
        {
            if (currentPlayingAttackPart != null)
            {
                currentPlayingAttackPart.Cancel();
                currentPlayingAttackPart = null;
            }

            EndAttack();
        }

        /// <summary>
        /// Positive requirements (key, hurt, hit) need a poke inside the previous part's window.
        /// Negative ones fail on any poke during that part, in or out of the window. The first
        /// failing rule returns true. Example: with comboRequiresNotHit, a hit landed by the
        /// previous part at any moment breaks the combo.
        /// </summary>
        bool DetectComboBreaking(AttackPart attackPart)
        {
            // AlwaysConnects does not look at comboRequiresNotKey, so a part whose only flag is
            // comboRequiresNotKey returns here.
            if (attackPart.AlwaysConnects)
            {
                return false;
            }

            //
            // You loose your combo if your desired input doesn't match the one in the window
            //
            if (attackPart.comboRequiresKey)
            {
                if (!keyRequirement.hasPokedInComboWindow)
                {
                    return true;
                }
            }

            if (attackPart.comboRequiresHurt)
            {
                if (!hurtRequirement.hasPokedInComboWindow)
                {
                    return true;
                }
            }

            if (attackPart.comboRequiresHit)
            {
                if (!hitRequirement.hasPokedInComboWindow)
                {
                    return true;
                }
            }

            //
            // You loose your combo if something external breaks it.
            //
            if (attackPart.comboRequiresNotKey)
            {
                if (keyRequirement.hasPoked)
                {
                    return true;
                }
            }

            if (attackPart.comboRequiresNotHurt)
            {
                if (hurtRequirement.hasPoked)
                {
                    return true;
                }
            }

            if (attackPart.comboRequiresNotHit)
            {
                if (hitRequirement.hasPoked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a new highlighter each time a part plays; DisableHighlight removes it when the part
        /// ends, cancelled or not.
        /// </summary>
        void EnableHiglight(AttackPart part)
        {
            var highlighter = part.gameObject.AddComponent<HierarchyHighlighterComponent>();

            highlighter.highlight = true;
            // Multiplying by 0.5f scales alpha too, giving (0.5, 0, 0, 0.5).
            highlighter.color = Color.red * 0.5f;
        }

        void DisableHighlight(AttackPart part)
        {
            // GetComponent returns one highlighter, matching the one added per play; Destroy
            // removes it at frame end.
            var highlighter = part.gameObject.GetComponent<HierarchyHighlighterComponent>();

            if (highlighter)
            {
                Destroy(highlighter);
            }
        }

#pragma warning restore 0162
        #endregion
    }
}
