/*
 * Turns an ActorMover's state and events into Animator parameters, crossfades and custom clips.
 * Initialise must run first: it may swap in the character's own graphics and Animator, subscribes
 * to mover and attack events, and wraps the controller in an AnimatorOverrideController. Update
 * pushes continuous state such as velocity, ground and wall flags every frame, while the event
 * handlers trigger one-shot transitions. Custom clips alternate between two dummy override slots.
 * One-shot clips hand control back to Idle or Fall after their length.
 */
using UnityEngine;

namespace WeldeMex 
{
	public class ActorAnimator : MonoBehaviour 
	{
		/// <summary>
		/// Static, so it switches state and clip logging for every actor at once.
		/// </summary>
		public static bool VERBOSE_CLIPS = false;

		[Header("References")]
		public ActorMover actorMover;
		public ActorAttackHandler attackHandler;

		[Header("Animations")]
		public AnimationClip dummyClip1;
		public AnimationClip dummyClip2;
		const string ANIMSTATE_IDLE = "Idle";
		const string ANIMSTATE_FALL = "Fall";
		const string ANIMSTATE_WALL_HUG = "Wall-Latch";

		Animator animator;
		AnimatorOverrideController overrideController;
		/// <summary>
		/// Chooses which dummy slot the next custom clip goes into; it flips after every
		/// CrossToCustomAnim.
		/// </summary>
		bool fadeTo2;

		AnimationSwitcher switcher;
		ActorColorer colorer;

		public string CurrentIdleTargetState
		{
			get
			{
				// Target state for every return to rest: Idle when grounded, otherwise Fall.
				return actorMover.IsOnGround ? ANIMSTATE_IDLE : ANIMSTATE_FALL;
			}
		}

		/// <summary>
		/// Set per attack part and reset to 1 when the attack ends.
		/// </summary>
		float currentAttackPartAnimSpeed = 1f;
		float CurrentAnimSpeed
		{
			get
			{
				// Example: a part speed of 1.5 and a mover time scale of 0.5 give 0.75 for the
				// "CurrentAnimSpeed" parameter.
				return currentAttackPartAnimSpeed * actorMover.AnimationTimeScale;
			}
		}

		public void Initialise()
		{
			animator = GetComponentInChildren<Animator>();

			if ( actorMover.cCfg.characterGraphics != null )
			{
				// The replacement graphics take the old Animator's parent, local pose and
				// controller. The old object is then destroyed, so only one Animator stays under
				// the actor.
				var graphics = Instantiate( actorMover.cCfg.characterGraphics );
				graphics.transform.SetParent( animator.transform.parent );
				graphics.transform.localPosition = animator.transform.localPosition;
				graphics.transform.localEulerAngles = animator.transform.localEulerAngles;

				var newAnim = graphics.GetComponent<Animator>();
				newAnim.applyRootMotion = false;
				newAnim.runtimeAnimatorController = animator.runtimeAnimatorController;
				newAnim.gameObject.AddComponent<ActorAnimatorEventHandler>();

				Destroy( animator.gameObject );
				animator = newAnim;
			}

			animator.transform.name += "_"+actorMover.cCfg.codeName+" "+actorMover.playerNumber;
			
			actorMover.onRespawn += HandleRespawn;
			actorMover.onJump += HandleJump;
			actorMover.onHugWallStart += HandleHugWallStart;
			actorMover.onHugWallEnd += HandleHugWallEnd;
			actorMover.onLeavingGround += HandleLeavingGround;
			actorMover.onOutOfControl += HandleOutOfControl;
			actorMover.onRegainControl += HandleRegainControl;
			actorMover.onBadLanding += HandleBadLanding;
			actorMover.onLanding += HandleLanding;

			attackHandler.onAttackStart += HandleAttackStart;
			attackHandler.onAttackPartStart += HandleAttackPartStart;
			attackHandler.onAttackEnd += HandleAttackEnd;
			actorMover.onStepCharge += HandleCharge;
			actorMover.onStartCharge += HandleStartCharge;
			actorMover.onCompleteCharge += HandleCompleteCharge;
			actorMover.onClearCharge += HandleClearCharge;
			
			actorMover.onHurt += HandleHurt;

			actorMover.Invulnerable.onOn += HandleInvulnerableStart;
			actorMover.Invulnerable.onOff += HandleInvulnerableEnd;
			
			actorMover.Blocking.onOn += HandleBlockingStart;
			actorMover.Blocking.onOff += HandleBlockingEnd;


			// Copying the controller is necessary in order to enable Animation Overrides
			overrideController = new AnimatorOverrideController( animator.runtimeAnimatorController );
			// Every override below writes into this copy, not into the controller asset.
			animator.runtimeAnimatorController = overrideController;

			// The switcher maps clips to per-character replacements and speeds.
			switcher = new AnimationSwitcher( overrideController );
			switcher.SetCharacter( actorMover.cCfg );

			// Setup the colorer
			colorer = GetComponent<ActorColorer>();
			// The colorer receives the final Animator, so this must come after the graphics swap.
			colorer.Initialise( animator, actorMover );
		}

		void Update()
		{
			animator.SetFloat( "CurrentAnimSpeed", CurrentAnimSpeed );
			animator.SetBool( "WallLatching", actorMover.IsHuggingWall );
			animator.SetBool( "OutOfControl", actorMover.IsOutOfControl );
			animator.SetBool( "OutOfJumps", actorMover.IsOutOfJumps );
			animator.SetBool( "OnGround", actorMover.IsOnGround );
			animator.SetBool( "FrozenControl", actorMover.FrozenAllControls );

			// Example: a velocity x of -3 with a max ground speed of 6 gives -0.5. Moving is then
			// true (unless out of control) and "Velocity X" is 0.5.
			var normalizedVelocityX = actorMover.Velocity.x / actorMover.aCfg.maxGroundSpeedX;
			var isMoving = Mathf.Abs( normalizedVelocityX ) > 0f && !actorMover.IsOutOfControl;
			animator.SetBool( "Moving", isMoving );
			animator.SetFloat( "Velocity X", Mathf.Abs( normalizedVelocityX ) );
		}

		void CrossToState( string stateName, float crossTime = 0f )
		{
			if ( VERBOSE_CLIPS )
				Debug.Log( "STATE cross to " + stateName );

			animator.CrossFade( stateName, crossTime );
		}

		void CrossToCustomAnim( AnimationClip clip, bool looping = false, bool frameStop = false, float crossTime = 0f )
		{
			animator.SetBool( "CustomLooping", looping );

			// A per-character replacement wins over the requested clip. The clip's length is then
			// used for the idle timer.
			var replacement = switcher.GetAnimationClip( clip );
			if ( replacement != null )
			{
				clip = replacement;
			}

			// The clip goes into the slot that is not playing, so the outgoing custom state keeps
			// its clip while the new one fades in.
			if ( fadeTo2 )
			{
				overrideController[ dummyClip2 ] = clip;
				animator.CrossFade( "Custom2", crossTime );
			}
			else
			{
				overrideController[ dummyClip1 ] = clip;
				animator.CrossFade( "Custom1", crossTime );
			}

			fadeTo2 = !fadeTo2;

			if ( VERBOSE_CLIPS )
				Debug.Log( "CUSTOM cross to " + clip.name );

			// Drops any pending reset, so an earlier clip's timer cannot cut this one short.
			// Looping and frame-stop clips stay until another event moves the animator.
			this.CancelInvokeMethod( ResetToIdle );
			if ( !looping && !frameStop )
				this.InvokeMethod( ResetToIdle, clip.length );
		}

		void ResetToIdle()
		{
			CrossToState( CurrentIdleTargetState, actorMover.aCfg.defaultAnimCrossTime );
		}

		void ForceToState( string stateName )
		{
			// Play jumps to the state with no blend.
			animator.Play( stateName );
		}

		void ForceToCustomAnim( AnimationClip clip )
		{
			animator.Play( clip.name );
			
		}

		// This is the callback step which drives the animation
		void HandleRespawn()
		{
			// Attacking is cleared so the animator does not stay in the attack branch after a
			// respawn; the state then snaps to Idle or Fall without blending.
			animator.SetBool( "Attacking", false );
			ForceToState( CurrentIdleTargetState );
		}

		void HandleHurt( BlowParams blowParams )
		{
			//cancel what we're doing and do the Hurt animation instead.
			if ( actorMover.IsOnGround )
			{
				var clip = actorMover.aCfg.groundHurtAnimation;
				var t = actorMover.aCfg.hurtInAnimCrossTime;
				CrossToCustomAnim( clip, false, false, t );
			}
			else
			{
				var clip = actorMover.aCfg.aerialHurtAnimation;
				var t = actorMover.aCfg.hurtInAnimCrossTime;
				CrossToCustomAnim( clip, false, false, t );
			}
		}

		void HandleInvulnerableStart()
		{

		}

		void HandleInvulnerableEnd()
		{

		}

		void HandleBlockingStart()
		{

		}

		void HandleBlockingEnd()
		{

		}

		void HandleStartCharge( Attack attack )
		{
			// The charge clip loops, so no idle timer is set.
			if ( attack != null && attack.chargingAnimation != null )
			{
				var clip = attack.chargingAnimation;
				var looping = true;
				var t = actorMover.aCfg.defaultAnimCrossTime;
				CrossToCustomAnim( clip, looping, false, t );
			}
		}

		void HandleCompleteCharge( Attack attack, float chargeRatio )
		{
		}

		void HandleClearCharge( Attack attack )
		{

		}

		void HandleCharge( Attack attack, float chargeRatio )
		{
		}

		void HandleAttackPartStart( AttackPart attackPart )
		{
			if ( attackPart.animationClip != null )
			{
				animator.SetBool( "Attacking", true );
				// Frame-stop means no automatic return to idle; the attack end decides that.
				CrossToCustomAnim( attackPart.animationClip, false, true, actorMover.aCfg.attackInAnimCrossTime );

				var animOverrideSpeed = switcher.GetAnimationOverrideSpeed( attackPart.animationClip );
				// A positive override speed from the switcher wins. Example: an override of 0
				// falls back to the part's own speed, such as 1.2.
				if ( animOverrideSpeed > 0f )
				{
					currentAttackPartAnimSpeed = animOverrideSpeed;
				}
				 else 
				{
					currentAttackPartAnimSpeed = attackPart.animationSpeed;
				}
			}
		}

		void HandleAttackStart( Attack attack )
		{
			// Mirroring needs both the attack and the character to allow it, and happens only when
			// facing left.
			if ( attack.animationMatchFacing && actorMover.cCfg.canUseAnimationMatchFacing )
			{
				animator.SetBool( "Mirror", actorMover.Facing == Facing.Left );
			}
		}

		void HandleAttackEnd( Attack attack )
		{
			if ( actorMover.enabled )
			{
				animator.SetBool( "Attacking", false );	
			}

			if ( attack.animationMatchFacing && actorMover.cCfg.canUseAnimationMatchFacing )
			{
				animator.SetBool( "Mirror", false );
			}

			// reset to default as attack end.
			currentAttackPartAnimSpeed = 1f;

			if ( attack.stopsAnimOnEnd && actorMover.enabled )
			{
				// Example: a custom out time of 0.2 is used as is. A value of 0 falls back to the
				// config's attack out time.
				var t = attack.customOutAnimCrossTime > 0f ? attack.customOutAnimCrossTime : actorMover.aCfg.attackOutAnimCrossTime;
				CrossToState( CurrentIdleTargetState, t );
			}

			// Attacks that count as a jump or eat all jumps change the mover's jump count.
			if ( attack.countsAsJump || attack.eatsAllJumps )
			{
				RefreshJumpsCounter();
			}
		}

		void HandleJump()
		{
			animator.SetTrigger( "JumpTrigger" );
			RefreshJumpsCounter();
		}

		void HandleHugWallStart()
		{
			CrossToState( ANIMSTATE_WALL_HUG, actorMover.aCfg.defaultAnimCrossTime );
			RefreshJumpsCounter();
		}

		void HandleHugWallEnd()
		{
			CrossToState( CurrentIdleTargetState, actorMover.aCfg.defaultAnimCrossTime );
			RefreshJumpsCounter();
		}

		void HandleLeavingGround()
		{
			RefreshJumpsCounter();
		}

		void RefreshJumpsCounter()
		{
			// Copies the mover's jump counter into the "JumpCount" parameter.
			animator.SetInteger( "JumpCount", actorMover.JumpsCounter );
		}

		void HandleLanding()
		{
			RefreshJumpsCounter();
		}

		void HandleBadLanding()
		{
			animator.SetTrigger( "BadLandingTrigger" );
		}

		void HandleOutOfControl()
		{
			animator.SetTrigger( "OutOfControlTrigger" );
			// Sets the bool at once, together with the trigger, instead of waiting for the next
			// Update.
			animator.SetBool( "OutOfControl", actorMover.IsOutOfControl );
		}
		
		void HandleRegainControl()
		{
		}
	}
}
