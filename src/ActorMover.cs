/*
 * Runs one fighting actor's 2D movement on every physics tick. Each tick reads input and turns it
 * into acceleration, attacks and delayed jumps, folds drag, gravity and speed caps into velocity,
 * resolves platform collisions by raycasts, and then moves the transform. Collision casts rays
 * from four body corners (feet and head, forward and back), and each hit is classified by which
 * box edge the path from the corner's previous position crossed. Knocked-back (out-of-control)
 * actors bounce off platforms or make a bad landing; in-control actors stand on ground, stop at
 * walls and can hug latchable walls. Initialise must run before the first tick: it builds the
 * handlers and status effects that Update and FixedUpdate dereference, and it subscribes to match
 * events that OnDestroy removes.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace WeldeMex {
	public class ActorMover : ActorBehaviour {

		/// <summary>
		/// When true, RetrieveHitEdgeDirection tests all four box edges whatever the ray direction,
		/// and CheckEdgeAlignment accepts any edge of a rotated platform.
		/// </summary>
		private static bool ALLOW_UNALIGNED_EDGES = true;
		/// <summary>
		/// When true, each corner casts a single ray along the velocity and reuses it for both
		/// axes; when false, it casts separate axis-aligned rays.
		/// </summary>
		private static bool USE_DIAGONAL_RAYCASTS = false;
		private static bool VERBOSE_WALL_STOPS = false;
		private static bool VERBOSE_HUG_WALL = false;
		private static bool VERBOSE_GROUND = false;
		private static bool DEBUG_DRAW_COLLISIONS = false;
		/// <summary>
		/// Gates the R, T, Y and U test scenarios in Update.
		/// </summary>
		private static bool ENABLE_KEYBOARD_DEBUG_KEYS = false;

		public enum AttackType {
			Basic,
			Charged,
			Ultimate
		}

		[Header("Player Parameters")]
		public PlayerNumber playerNumber = PlayerNumber.One;
		public TeamNumber teamNumber = TeamNumber.One;
		private Facing facing = Facing.Right;
		private bool applyGravity = true;
		/// <summary>
		/// Reused every tick: the input controller fills it in FixedUpdate, and HandleInput clears
		/// jumpPressed once the jump has been queued.
		/// </summary>
		private ActorInput input = new ActorInput();
		public bool enableGroundCollisions = true;
		public bool enableWallCollisions = true;
		public bool enableBounceCollisions = true;
		public bool aiControlled = false;

		[Header("Configuration")]
		public MatchConfig mCfg;
		public ActorConfig aCfg;
		public CharacterConfig cCfg;

		private Vector2 acceleration = Vector2.zero;
		private Vector2 velocity = Vector2.zero;
		private bool isMovingLaterally = false;
		private bool isOnGround = false;
		private bool isHuggingWall = false;
		private bool hasPassedEdge = false;
		private float attackPressTime = 0f;
		private bool isCharging = false;
		private ActorInputController inputController;

		public Facing Facing { get { return this.facing; } }
		public ActorInput CurrentInput { get { return this.input; } }

		/// <summary>
		/// Zero while paused. While lockedInTime is on, it uses the locked animation scale instead
		/// of the normal one.
		/// </summary>
		public float AnimationTimeScale {
			get {
				if (completelyFrozen) return 0;
				else return lockedInTime.On ? aCfg.lockedAnimationTimeScale : aCfg.timeScale;
			}
		}

		/// <summary>
		/// Zero while paused, so GameDeltaTime is zero and no velocity or position changes that
		/// tick.
		/// </summary>
		private float GameTimeScale {
			get {
				if (completelyFrozen) return 0;
				else return lockedInTime.On ? aCfg.lockedTimeScale : aCfg.timeScale;
			}
		}

		/// <summary>
		/// Every integration step in this class multiplies by this value. For example, a fixed step
		/// of 0.02 s with timeScale 0.5 advances 0.01 s of game time.
		/// </summary>
		private float GameDeltaTime { get { return Time.fixedDeltaTime * GameTimeScale; } }

		public bool HasPassedEdge { get { return this.hasPassedEdge; } }
		public bool IsOnGround { get { return this.isOnGround; } }
		public bool IsHuggingWall { get { return this.isHuggingWall; } }
		public bool IsOutOfJumps { get { return this.jumpsHandler.IsOutOfJumps; } }
		public int JumpsCounter { get { return this.jumpsHandler.JumpsCounter; } }

		/// <summary>
		/// True only while the current main attack part lets the actor fall through passable
		/// platforms.
		/// </summary>
		private bool IsSkippingLedges {
			get {
				return this.attackHandler.IsPerformingMainAttack && this.attackHandler.CurrentMainAttack.CurrentAttackPart.passesThruLedges;
			}
		}

		/// <summary>
		/// True only while the current main attack part keeps the actor from stopping at ground
		/// edges.
		/// </summary>
		private bool IsSkippingEdges {
			get {
				return this.attackHandler.IsPerformingMainAttack && this.attackHandler.CurrentMainAttack.CurrentAttackPart.passesThruEdges;
			}
		}

		/// <summary>
		/// An attack that passes through ledges forces descent. Otherwise descent needs the config
		/// flag, down held without attack, and movement control.
		/// </summary>
		public bool WillDescendLedges {
			get {
				if (this.IsSkippingLedges) return true;
				else return this.aCfg.canDescendLedges && this.input.down && !this.input.attack && this.CanControlMovements;
			}
		}

		/// <summary>
		/// Maps press time from chargeThreshold to chargeMax onto 0 to 1. With threshold 0.3 and
		/// max 1.3, a press of 0.8 gives 0.5; any press at or below the threshold clamps to 0.
		/// </summary>
		public float ChargeRatio { get { return Mathf.Clamp01((this.attackPressTime - this.aCfg.chargeThreshold) / (this.aCfg.chargeMax - this.aCfg.chargeThreshold)); } }
		public bool HasReachedMaxCharge { get { return this.attackPressTime >= this.aCfg.chargeMax; } }
		public bool HasReachedMinCharge { get { return this.attackPressTime >= this.aCfg.chargeThreshold; } }
		public Vector2 Velocity { get { return this.velocity; } }
		public Vector2 Acceleration { get { return this.acceleration; } }

		/// <summary>
		/// Knockback uses the out-of-control air value even while touching ground.
		/// </summary>
		private float CurrentAccelerationX {
			get {
				if (this.IsOutOfControl) return this.aCfg.outOfControlAirAccelX;
				else {
					if (this.isOnGround) return this.aCfg.groundAccelX;
					else return this.aCfg.airAccelX;
				}
			}
		}

		private bool CanAutoChangeFacing { get { return !this.attackHandler.IsPerformingMainAttack && !this.forceAutoFacingOff; } }

		/// <summary>
		/// On ground, the drag depends on whether left or right was pressed this tick; HandleInput
		/// sets isMovingLaterally before VelocityUpdate reads it.
		/// </summary>
		private float CurrentDrag {
			get {
				if (!this.isOnGround) return this.aCfg.airDrag;
				else return this.isMovingLaterally ? this.aCfg.groundDragX : this.aCfg.staticDragX;
			}
		}

		public ActorAttackHandler AttackHandler { get { return this.attackHandler; } }
		public ActorPowerHandler PowerHandler { get { return this.powerHandler; } }
		public ActorLife Life { get { return this.life; } }
		public JumpsHandler JumpsHandler { get { return this.jumpsHandler; } }

		[Header("Test")]
		public bool forceOutControl;
		public bool forceAutoFacingOff;

		[Header("Debug")]
		public bool verboseVelocityChange;
		public bool debugDrawVelocity;
		public bool debugDrawHurtboxes;
		public bool debugDrawHitboxes;
		public bool debugOutOfControl;
		public bool debugOnMesh;
		public MeshRenderer debugMeshRenderer;

		[Header("References")]
		public GameObject facingBody;
		public Transform feetTrForward;
		public Transform feetTrBack;
		public Transform headTrForward;
		public Transform headTrBack;

		/// <summary>
		/// World positions of each corner before the last move. They are the start points of the
		/// segments that edge detection tests against platform boxes.
		/// </summary>
		private Vector2 prevPosition = Vector3.zero;
		private Vector2 prevFeetForward = Vector3.zero;
		private Vector2 prevFeetBack = Vector3.zero;
		private Vector2 prevHeadForward = Vector3.zero;
		private Vector2 prevHeadBack = Vector3.zero;

		public Action<BlowParams> onHurt;
		public Action<ActorMover> onDeath;
		public Action<ActorMover> onFinalDeath;
		public Action onRespawn;
		public Action onJump;
		public Action onHugWallStart;
		public Action onHugWallEnd;
		public Action onLeavingGround;
		public Action onLanding;
		public Action<PlatformHit> onBounce;
		public Action onOutOfControl;
		public Action onRegainControl;
		public Action onBadLanding;
		public Action<Attack> onStartCharge;
		public Action<Attack, float> onCompleteCharge;
		public Action<Attack> onClearCharge;
		public Action<Attack, float> onStepCharge;

		private ActorAttackHandler attackHandler;
		private ActorPowerHandler powerHandler;
		private ActorLife life;
		private JumpsHandler jumpsHandler;
		/// <summary>
		/// The platform currently stood on. This mover is kept in that platform's currentMovers
		/// list while standing on it, and removed on switching or leaving.
		/// </summary>
		private Platform walkingPlatform;
		/// <summary>
		/// Accumulates game time while the feet touch ground and WillDescendLedges holds; it resets
		/// to zero otherwise.
		/// </summary>
		private float ledgeDescentTimer;
		private bool completelyFrozen = false;
		private int ticks;
		/// <summary>
		/// The attack state from the previous tick, used to detect the tick on which attack goes
		/// down.
		/// </summary>
		private bool attackWasPressed;
		/// <summary>
		/// Blocks a second attack during one hold of the attack button; a new press clears it.
		/// </summary>
		private bool attackPerformedForThisPress;
		private AttackSlot chargingAttackSlot;

		public StatusEffect outofControl;
		public StatusEffect Invulnerable;
		public StatusEffect Blocking;
		public StatusEffect frozenAllControls;
		public StatusEffect frozenMovements;
		public StatusEffect frozenAttacks;
		public StatusEffect lockedInTime;

		/// <summary>
		/// A raycast hit enriched with the box edge its path crossed. hitEdgeDirection names that
		/// edge in the collider's local frame, intersectionPoint is the crossing in that frame,
		/// hitEdgePoint is the same point in world space, and hitEdgeNormal is the edge's outward
		/// normal in world space.
		/// </summary>
		public struct PlatformHit {
			public Platform platform;
			public RaycastHit2D hit;
			public Collider2D collider;
			public Vector2 prevFromPoint;
			public Vector2 nowFromPoint;
			public Vector2 hitVector;
			public Direction hitEdgeDirection;
			public Vector2 hitEdgeNormal;
			public Vector2 hitEdgePoint;
			public Vector2 intersectionPoint;
			public Transform hitBodyTr;

			/// <summary>
			/// Logged by the reposition checks when a correction is rejected.
			/// </summary>
			public override string ToString() {
				string str = string.Empty;
				str += "\n platform " + this.platform.name;
				str += "\n hit " + this.hit.point;
				str += "\n prevFromPoint " + this.prevFromPoint;
				str += "\n hitVector " + this.hitVector;
				str += "\n hitEdgeDirection " + this.hitEdgeDirection;
				str += "\n hitEdgeNormal " + this.hitEdgeNormal;
				str += "\n hitEdgePoint " + this.hitEdgePoint;
				str += "\n intersectionPoint " + this.intersectionPoint;
				str += "\n hitBodyTr " + this.hitBodyTr;
				return str;
			}
		}

		/// <summary>
		/// A default value has hasHit false and hits null, and the list exists only when the
		/// raycast returned something, so callers test hasHit before touching hits.
		/// </summary>
		private struct PlatformHitResults {
			public bool hasHit;
			public List<PlatformHit> hits;
		}

		#region ON

		/// <summary>
		/// Order matters: the attack, power and life handlers receive this mover, and the attack
		/// handler also receives aCfg. The status effects are added as runtime components, so they
		/// replace whatever the public fields held before.
		/// </summary>
		public void Initialise() {
			this.jumpsHandler = new JumpsHandler(this);
			MonoSingleton<MatchController>.I.onPauseMatch += HandlePause;
			MonoSingleton<MatchController>.I.onResumeMatch += HandleResume;
			this.inputController = MonoSingleton<GameController>.I.InputManager.GetInputController(this);
			this.attackHandler = this.GetComponentInChildren<ActorAttackHandler>();
			this.attackHandler.Initialise(this, this.aCfg);
			this.powerHandler = this.GetComponentInChildren<ActorPowerHandler>();
			this.powerHandler.Initialise(this);
			this.life = this.GetComponentInChildren<ActorLife>();
			this.life.Initialise(this);
			this.frozenAllControls = this.gameObject.AddComponent<StatusEffect>();
			this.frozenMovements = this.gameObject.AddComponent<StatusEffect>();
			this.frozenMovements.onOn += () => SetDebugColor(Color.gray);
			this.frozenMovements.onOff += () => SetDebugColor(Color.white);
			this.frozenAttacks = this.gameObject.AddComponent<StatusEffect>();
			this.lockedInTime = this.gameObject.AddComponent<StatusEffect>();
			this.Invulnerable = this.gameObject.AddComponent<StatusEffect>();
			this.Blocking = this.gameObject.AddComponent<StatusEffect>();
			this.outofControl = this.gameObject.AddComponent<StatusEffect>();

			// Regaining control raises onRegainControl first, then runs HandleRegainControl to
			// snap the body onto a nearby platform.
			this.outofControl.onOn += () => this.onOutOfControl.Trigger();
			this.outofControl.onOff += () => this.onRegainControl.Trigger();
			this.outofControl.onOff += this.HandleRegainControl;

			// debugMeshRenderer is dereferenced here whether or not debugOnMesh is set.
			this.debugMeshRenderer.gameObject.SetActive(this.debugOnMesh);
			// Hurtbox and hitbox meshes stay visible only when their debug flags are set.
			if (!this.debugDrawHurtboxes) this.GetComponentInChildren<CollisionHandler>().GetComponent<MeshRenderer>().enabled = false;
			if (!this.debugDrawHitboxes) {
				Hitbox[] hitboxes = this.GetComponentsInChildren<Hitbox>(true);
				for (int i = 0; i < hitboxes.Length; i++) hitboxes[i].GetComponent<MeshRenderer>().enabled = false;
			}

			this.GetComponentInChildren<ActorAnimator>().Initialise();
			MonoSingleton<MatchController>.I.onStartMatch += this.HandleStartMatch;
			MonoSingleton<MatchController>.I.onEndMatch += this.HandleEndMatch;
			MonoSingleton<MatchController>.I.onResetMatch += this.HandleResetMatch;
		}
		#endregion

		#region OFF
		/// <summary>
		/// Undoes every match subscription made in Initialise and gives the input controller back.
		/// </summary>
		private void OnDestroy() {
			this.inputController.ReleaseInput();
			MonoSingleton<MatchController>.I.onStartMatch -= this.HandleStartMatch;
			MonoSingleton<MatchController>.I.onEndMatch -= this.HandleEndMatch;
			MonoSingleton<MatchController>.I.onResetMatch -= this.HandleResetMatch;
			MonoSingleton<MatchController>.I.onPauseMatch -= HandlePause;
			MonoSingleton<MatchController>.I.onResumeMatch -= HandleResume;
		}

		/// <summary>
		/// Pausing zeroes both time scales through completelyFrozen, without touching velocity.
		/// </summary>
		private void HandlePause() {
			this.completelyFrozen = true;
		}

		private void HandleResume() {
			this.completelyFrozen = false;
		}

		private void HandleStartMatch() {
			this.frozenAllControls.SetOff();
		}

		private void HandleEndMatch() {
			this.frozenAllControls.SetOn();
			this.acceleration = Vector2.zero;
		}

		/// <summary>
		/// ResetLife unfreezes controls, Spawn(true) places the actor with no respawn
		/// invulnerability, and the final SetOn keeps controls frozen until HandleStartMatch.
		/// </summary>
		private void HandleResetMatch() {
			this.ResetLife();
			this.Spawn(true);
			this.life.ResetMatch();
			this.frozenAllControls.SetOn();
		}

		/// <summary>
		/// Ignored unless a match is playing. Spawn(false) adds the temporary respawn
		/// invulnerability.
		/// </summary>
		public void Respawn() {
			if (!MonoSingleton<MatchController>.I.IsPlaying) return;
			this.ResetLife();
			this.Spawn(false);
		}

		/// <summary>
		/// Returns every movement, status and attack flag to neutral. SetOnGround(false, true) only
		/// adjusts the jump counter if the actor was grounded, because it returns early when the
		/// value is unchanged. AttackStateReset marks the press as consumed, so a button held
		/// through respawn does not fire.
		/// </summary>
		public void ResetLife() {
			this.gameObject.SetActive(true);
			this.enabled = true;
			this.acceleration = Vector2.zero;
			this.velocity = Vector2.zero;
			this.applyGravity = true;
			this.SetOnGround(false, true);
			this.isHuggingWall = false;
			this.hasPassedEdge = false;
			this.lockedInTime.SetOff();
			this.frozenAllControls.SetOff();
			this.Invulnerable.SetOff();
			this.frozenAttacks.SetOff();
			this.frozenMovements.SetOff();
			this.outofControl.SetOff();
			this.attackHandler.ResetState();
			this.life.ResetState();
			this.powerHandler.StopCurrentPower();
			this.walkingPlatform = null;
			this.ledgeDescentTimer = 0f;
			this.completelyFrozen = false;
			this.AttackStateReset();
		}

		/// <summary>
		/// Disabling the component stops Update and FixedUpdate, and deactivating hides the actor.
		/// Any running attack and power are cancelled.
		/// </summary>
		public void SetOutOfPlay() {
			this.enabled = false;
			this.gameObject.SetActive(false);
			this.AttackHandler.CancelCurrentMainAttack();
			this.attackHandler.ResetState();
			this.powerHandler.StopCurrentPower();
			this.AttackStateReset();
		}

		/// <summary>
		/// Looks up the spawn point for this player and team, then applies its facing before
		/// teleporting there.
		/// </summary>
		private void Spawn(bool firstSpawn) {
			SpawnPoint point = FindObjectOfType<ActorsController>().GetSpawnPoint(this.playerNumber, this.teamNumber);
			this.SetFacing(point.facing);
			this.transform.position = point.transform.position;
			this.onRespawn.Trigger();
			if (!firstSpawn) this.Invulnerable.SetOnTemporary(this.aCfg.respawnInvulnerabilityPeriod);
		}
		#endregion

		/// <summary>
		/// Polls the input controller every rendered frame; FixedUpdate reads the collected state
		/// at each physics tick.
		/// </summary>
		private void Update() {
			this.inputController.Update(this.playerNumber);

			if (ENABLE_KEYBOARD_DEBUG_KEYS) {
				if (Input.GetKeyDown(KeyCode.R)) this.Respawn();

				if (Input.GetKeyDown(KeyCode.T) && this.playerNumber == PlayerNumber.One) {
					this.SetFacing(Facing.Right);
					// Places the actor one normVel back from (-2, 0.25), offset by the
					// forward-feet local position, and launches it along normVel at ten times that
					// length with gravity off, so that gap is covered in 0.1 s of game time.
					Vector3 normVel = new Vector3(1.5f, -3, 0);
					this.transform.position = new Vector3(-2, 0.25f, 0) - normVel * 1f - this.feetTrForward.localPosition;
					this.applyGravity = false;
					this.ForceVelocity(normVel * 10);
				}

				// The same setup in knockback: it forces out-of-control, and gravity stays on.
				if (Input.GetKeyDown(KeyCode.Y) && this.playerNumber == PlayerNumber.One) {
					this.SetFacing(Facing.Right);
					this.forceOutControl = true;
					this.SetOutOfControl(true);
					Vector3 normVel = new Vector3(1.5f, -1.5f, 0);
					this.transform.position = new Vector3(-2, 0.25f, 0) - normVel * 1f;
					this.ForceVelocity(normVel * 10);
				}

				// Like T but from (1.75, -1.5), and it pauses the editor right after launch.
				if (Input.GetKeyDown(KeyCode.U) && this.playerNumber == PlayerNumber.One) {
					this.SetFacing(Facing.Right);
					Vector3 normVel = new Vector3(1.5f, -3, 0);
					this.transform.position = new Vector3(1.75f, -1.5f, 0) - normVel * 1f - this.feetTrForward.localPosition;
					this.applyGravity = false;
					this.ForceVelocity(normVel * 10);
					Debug.Break();
				}
			}
		}

		/// <summary>
		/// The parity of the player number's enum value, 0 or 1.
		/// </summary>
		private int updateOffset { get { return ((int)this.playerNumber) % 2; } }

		/// <summary>
		/// The order of steps matters. Caps and extra drags act on last tick's velocity,
		/// HandleInput sets acceleration and may attack or queue a jump, and VelocityUpdate
		/// integrates. The collision passes then correct velocity and position, and MovementUpdate
		/// records the previous corners before moving.
		/// </summary>
		private void FixedUpdate() {
			this.ticks++;

			this.inputController.GetInput(this.input, this.playerNumber);

			// This global cap applies whether or not the actor has control, before any other drag.
			if (this.aCfg.maxAllowedSpeedMagnitude.On) {
				this.velocity = this.velocity.ClampMagnitude(this.aCfg.maxAllowedSpeedMagnitude.Value);
			}
			// These drags stack on top of the CurrentDrag applied later in VelocityUpdate.
			if (this.IsOutOfControl && this.aCfg.outOfControlDrag.On) {
				this.ApplyDrag(this.aCfg.outOfControlDrag.Value);
			}
			if (this.IsHuggingWall && this.aCfg.wallHuggingDrag.On) {
				this.ApplyDrag(this.aCfg.wallHuggingDrag.Value);
			}

			this.HandleInput();
			this.VelocityUpdate();
			this.HandleOutOfControlCollisions();
			this.HandleInControlCollisions();
			this.MovementUpdate();

			if (this.debugDrawVelocity) {
				Debug.DrawLine(this.transform.position, this.transform.position + (Vector3)this.acceleration, Color.magenta);
				Debug.DrawLine(this.transform.position, this.transform.position + (Vector3)this.velocity, Color.yellow);
			}
		}

		/// <summary>
		/// Casts from the root along the velocity, with prevPosition as the segment start, and acts
		/// on the first hit whose platform allows bouncing.
		/// </summary>
		private void HandleOutOfControlCollisions() {
			if (this.enableBounceCollisions) {
				if (this.IsOutOfControl) {
					float distance = this.velocity.magnitude * this.GameDeltaTime;
					Vector2 from = this.prevPosition;
					if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(from, (from + this.velocity.normalized * distance), Color.magenta);

					PlatformHitResults hitResults = this.GatherHitResults(from, this.transform, this.velocity, distance);
					if (hitResults.hasHit) {
						if (hitResults.hits.Any(h => h.platform.CanBounceOn(h))) {
							PlatformHit platformHit = hitResults.hits.First(h => h.platform.CanBounceOn(h));
							if (!platformHit.hitVector.DirectionsAligned(this.velocity)) {
								if (this.debugOutOfControl) Debug.Log("WRONG DIRECTION OF HIT");
								return;
							}

							// Bad landing: a walkable platform was hit below badLandingSpeed, as
							// judged by LowerThan. The body is backed up one step's distance from
							// the edge point and raised by the negated feet local y, velocity is
							// cleared, and control returns at once.
							if (platformHit.platform.isWalkable && this.velocity.LowerThan(this.aCfg.badLandingSpeed)) {
								this.transform.position = platformHit.hitEdgePoint - distance * this.velocity.normalized;
								this.transform.position += Vector3.up * -this.feetTrForward.localPosition.y;
								this.ResetVelocity();
								this.SetOutOfControl(false);
								if (this.debugOutOfControl) {
									DebugUtilities.DrawCross(this.transform.position, Color.red);
									Debug.Log("Bad landing!");
								}
								this.onBadLanding.Trigger();
								if (this.aCfg.badLandingPause.On) this.frozenAllControls.SetOnTemporary(this.aCfg.badLandingPause.Value);
							}
							else {
								// Bounce: the body is backed up one step and the velocity is
								// reflected about the edge normal. For example, (3, -4) against
								// normal (0, 1) becomes (3, 4), and impactFriction 0.8 then gives
								// (2.4, 3.2).
								this.transform.position = platformHit.hitEdgePoint - distance * this.velocity.normalized;
								this.velocity = Vector2.Reflect(this.velocity, platformHit.hitEdgeNormal);
								if (this.aCfg.impactFriction.On) {
									this.velocity *= this.aCfg.impactFriction.Value;
								}
								// A bounce that sends the actor upward ends grounding so gravity
								// resumes.
								if (this.velocity.y > 0f && this.isOnGround) {
									this.SetOnGround(false);
								}
								if (this.debugOutOfControl) {
									Debug.DrawLine(platformHit.hitEdgePoint, platformHit.hitEdgePoint + platformHit.hitEdgeNormal, Color.red, 1f);
									Debug.Log("Bounce! Reflecting: new velocity is " + this.velocity);
								}
								// Hit-stop scales with the bounce speed. A speed of 5 with factor
								// 100 passes 0.5 to SetOnTemporary.
								if (this.aCfg.bouncePauseFactor.On) {
									this.lockedInTime.SetOnTemporary(this.velocity.magnitude * 0.001f * this.aCfg.bouncePauseFactor.Value);
								}
								this.onBounce.Trigger(platformHit);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Casts up to eight rays from the four corners, then merges them into feet, front, back
		/// and head results. The merged results drive, in order, ground contact, ceiling stops,
		/// floor stops on non-walkable walls, front and back wall stops, and wall hugging.
		/// </summary>
		private void HandleInControlCollisions() {
			if (this.IsOutOfControl) return;

			float distance = this.velocity.magnitude * this.GameDeltaTime;

			PlatformHitResults feetForwardDownHitResults, feetForwardSideHitResults;
			// MatchFacing flips x when facing left, so x >= 0 means moving toward the facing side.
			// The forward feet skip casting only when moving backward and upward.
			if (this.MatchFacing(this.velocity).x >= 0 || this.velocity.y <= 0) {
				if (ActorMover.USE_DIAGONAL_RAYCASTS) {
					feetForwardDownHitResults = this.GatherHitResults(this.prevFeetForward, this.feetTrForward, this.velocity.normalized, distance);
					feetForwardSideHitResults = feetForwardDownHitResults;
				}
				else {
					feetForwardDownHitResults = this.GatherHitResults(this.prevFeetForward, this.feetTrForward, Vector2.down, distance);
					feetForwardSideHitResults = this.GatherHitResults(this.prevFeetForward, this.feetTrForward, this.MatchFacing(Vector2.right), distance);
				}
			}
			else {
				feetForwardDownHitResults = new PlatformHitResults();
				feetForwardSideHitResults = new PlatformHitResults();
			}
			PlatformHitResults feetBackDownHitResults, feetBackSideHitResults;
			if (this.MatchFacing(this.velocity).x <= 0 || this.velocity.y <= 0) {
				if (ActorMover.USE_DIAGONAL_RAYCASTS) {
					feetBackDownHitResults = this.GatherHitResults(this.prevFeetBack, this.feetTrBack, this.velocity.normalized, distance);
					feetBackSideHitResults = feetBackDownHitResults;
				}
				else {
					feetBackDownHitResults = this.GatherHitResults(this.prevFeetBack, this.feetTrBack, Vector2.down, distance);
					feetBackSideHitResults = this.GatherHitResults(this.prevFeetBack, this.feetTrBack, this.MatchFacing(Vector2.left), distance);
				}
			}
			else {
				feetBackDownHitResults = new PlatformHitResults();
				feetBackSideHitResults = new PlatformHitResults();
			}
			PlatformHitResults headForwardSideHitResults, headForwardUpHitResults;
			// The head corners skip casting when moving away from their side and downward, the
			// mirror of the feet rule.
			if (this.MatchFacing(this.velocity).x >= 0 || this.velocity.y >= 0) {
				if (ActorMover.USE_DIAGONAL_RAYCASTS) {
					headForwardSideHitResults = this.GatherHitResults(this.prevHeadForward, this.headTrForward, this.velocity.normalized, distance);
					headForwardUpHitResults = headForwardSideHitResults;
				}
				else {
					headForwardSideHitResults = this.GatherHitResults(this.prevHeadForward, this.headTrForward, this.MatchFacing(Vector2.right), distance);
					headForwardUpHitResults = this.GatherHitResults(this.prevHeadForward, this.headTrForward, Vector2.up, distance);
				}
			}
			else {
				headForwardSideHitResults = new PlatformHitResults();
				headForwardUpHitResults = new PlatformHitResults();
			}
			PlatformHitResults headBackSideHitResults, headBackUpHitResults;
			if (this.MatchFacing(this.velocity).x <= 0 || this.velocity.y >= 0) {
				if (ActorMover.USE_DIAGONAL_RAYCASTS) {
					headBackSideHitResults = this.GatherHitResults(this.prevHeadBack, this.headTrBack, this.velocity.normalized, distance);
					headBackUpHitResults = headBackSideHitResults;
				}
				else {
					headBackSideHitResults = this.GatherHitResults(this.prevHeadBack, this.headTrBack, this.MatchFacing(Vector2.left), distance);
					headBackUpHitResults = this.GatherHitResults(this.prevHeadBack, this.headTrBack, Vector2.up, distance);
				}
			}
			else {
				headBackSideHitResults = new PlatformHitResults();
				headBackUpHitResults = new PlatformHitResults();
			}

			// Each merged result prefers its first candidate and falls back to the second only
			// when the first missed. Feet prefer forward, front and back prefer the head, and the
			// head prefers forward.
			PlatformHitResults feetHitResults = feetForwardDownHitResults;
			if (!feetForwardDownHitResults.hasHit && feetBackDownHitResults.hasHit) feetHitResults = feetBackDownHitResults;

			PlatformHitResults frontHitResults = headForwardSideHitResults;
			if (!headForwardSideHitResults.hasHit && feetForwardSideHitResults.hasHit) frontHitResults = feetForwardSideHitResults;

			PlatformHitResults backHitResults = headBackSideHitResults;
			if (!headBackSideHitResults.hasHit && feetBackSideHitResults.hasHit) backHitResults = feetBackSideHitResults;

			PlatformHitResults headHitResults = headForwardUpHitResults;
			if (!headForwardUpHitResults.hasHit && headBackUpHitResults.hasHit) headHitResults = headBackUpHitResults;

			if (this.enableGroundCollisions) {
				// Ground contact is evaluated only when not rising.
				if (!this.IsOutOfControl && this.velocity.y <= 0) {
					// Runs before ground is decided, so it still sees the grounded state from the
					// previous tick.
					this.EdgePassCheck(feetForwardDownHitResults, feetBackDownHitResults);
					bool isOnGround = false;
					if (feetHitResults.hasHit) {
						if (this.WillDescendLedges) this.ledgeDescentTimer += this.GameDeltaTime;
						else this.ledgeDescentTimer = 0f;

						foreach (PlatformHit platformHit in feetHitResults.hits) {
							// Only top edges can be stood on.
							if (platformHit.hitEdgeDirection == Direction.Up) {
								bool canStand = false;
								if (platformHit.platform.isWalkable) {
									// A walkable platform holds the actor unless an attack skips
									// ledges and the platform is passable.
									if (!this.IsSkippingLedges || !platformHit.platform.isPassable) canStand = true;
								}
								// Dropping through a passable platform waits for the optional
								// delay. With a delay of 0.2, the actor stands until
								// ledgeDescentTimer reaches 0.2 s, then falls.
								if (platformHit.platform.isPassable && this.WillDescendLedges) {
									if (!this.aCfg.ledgeDescentDelay.On || this.ledgeDescentTimer >= this.aCfg.ledgeDescentDelay.Value) {
										canStand = false;
									}
								}

								if (canStand) {
									isOnGround = true;
									// Moves this mover's membership from the old platform's list
									// to the new one without adding duplicates.
									if (this.walkingPlatform != null) this.walkingPlatform.currentMovers.Remove(this);
									this.walkingPlatform = platformHit.platform;
									if (!this.walkingPlatform.currentMovers.Contains(this)) this.walkingPlatform.currentMovers.Add(this);
									// The snap to the surface happens only on the landing tick,
									// not on every tick while walking.
									if (!this.isOnGround) this.RepositionY(platformHit, this.feetTrForward);
								}
							}
						}
					}
					// Land and leave events fire only on a change of grounded state.
					if (isOnGround) {
						if (!this.isOnGround) this.LandOnGround();
					}
					else {
						if (this.isOnGround) this.LeaveGround();
					}
				}
			}

			if (this.enableWallCollisions) {
				if (!this.IsOutOfControl) {
					if (headHitResults.hasHit) {
						// At least one solid wall must be among the head hits, but then every hit
						// whose edge passes CheckEdgeAlignment (a bottom edge when aligned)
						// repositions the body, and only while rising.
						if (headHitResults.hits.Any(h => !h.platform.isPassable && h.platform.isWall)) {
							if (this.velocity.y > 0) {
								foreach (PlatformHit platformHit in headHitResults.hits) {
									if (!this.CheckEdgeAlignment(platformHit, Direction.Down)) continue;

									if (ActorMover.VERBOSE_WALL_STOPS) Debug.Log("Stop at UP - hit " + platformHit.hitEdgeDirection + " edge");
									this.RepositionOnHitEdge(platformHit);
									if (this.aCfg.upHitResetsVerticalVelocity) this.ResetVelocityY();
									// On a rotated platform, a ceiling hit also cancels horizontal
									// speed.
									if (platformHit.platform.IsRotated()) this.ResetVelocityX();
								}
							}
						}
					}
					if (feetHitResults.hasHit) {
						// Non-walkable solid walls hit from above stop the fall and place the feet
						// on the top edge.
						if (feetHitResults.hits.Any(h => !h.platform.isPassable && h.platform.isWall && !h.platform.isWalkable)) {
							if (this.velocity.y < 0) {
								foreach (PlatformHit platformHit in feetHitResults.hits) {
									if (!this.CheckEdgeAlignment(platformHit, Direction.Up)) continue;

									if (ActorMover.VERBOSE_WALL_STOPS) Debug.Log("Stop at DOWN - hit " + platformHit.hitEdgeDirection + " edge");
									this.ResetVelocityY();
									this.RepositionY(platformHit, this.feetTrForward);
								}
							}
						}
					}

					// Set by any latch this tick; it decides below whether an existing hug ends.
					bool hasLatchedWall = false;
					bool hasAnyFrontHit = frontHitResults.hasHit && frontHitResults.hits.Any(h => !h.platform.isPassable && h.platform.isWall);
					if (hasAnyFrontHit) {
						if (this.MatchFacing(this.velocity).x > 0) {
							foreach (PlatformHit platformHit in frontHitResults.hits) {
								// Facing right, a wall ahead shows its Left edge; AlignToFacing
								// swaps this to Right when facing left.
								if (!this.CheckEdgeAlignment(platformHit, this.AlignToFacing(Direction.Left))) continue;

								if (ActorMover.VERBOSE_WALL_STOPS) Debug.Log("Stop at FRONT - hit " + platformHit.hitEdgeDirection + " edge");
								this.ResetVelocityX();
								this.RepositionOnHitEdge(platformHit);
								// Latching also needs the forward head ray to hit, so a low
								// obstacle touched only by the feet stops the actor without a hug.
								if (platformHit.platform.isWallLatchable && headForwardSideHitResults.hasHit) {
									this.HugWall(platformHit.hitEdgeDirection);
									hasLatchedWall = true;
								}
							}
						}
					}
					bool hasAnyBackHit = backHitResults.hasHit && backHitResults.hits.Any(h => !h.platform.isPassable && h.platform.isWall);
					if (hasAnyBackHit) {
						if (this.MatchFacing(this.velocity).x < 0) {
							foreach (PlatformHit platformHit in backHitResults.hits) {
								if (!this.CheckEdgeAlignment(platformHit, this.AlignToFacing(Direction.Right))) continue;

								if (ActorMover.VERBOSE_WALL_STOPS) Debug.Log("Stop at BACK - hit " + platformHit.hitEdgeDirection + " edge");
								this.ResetVelocityX();
								this.RepositionOnHitEdge(platformHit);
								if (platformHit.platform.isWallLatchable && headBackSideHitResults.hasHit) {
									this.HugWall(platformHit.hitEdgeDirection);
									hasLatchedWall = true;
								}
							}
						}
					}
					// An unlatched hug ends once the actor moves sideways or no solid wall remains
					// at the front or back.
					if (!hasLatchedWall) {
						if (System.Math.Abs(this.velocity.x) > 0f || (!hasAnyBackHit && !hasAnyFrontHit)) {
							this.ResetHugWall();
						}
					}
				}
			}
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so this reads as (unaligned edges allowed and platform
		/// rotated) or an exact edge match.
		/// </summary>
		private bool CheckEdgeAlignment(PlatformHit platformHit, Direction allowedDirection) {
			return ActorMover.ALLOW_UNALIGNED_EDGES && platformHit.platform.IsRotated() || platformHit.hitEdgeDirection == allowedDirection;
		}

		/// <summary>
		/// Casts from the current corner against the Platform layer only. Each hit is kept only if
		/// RetrieveHitEdgeDirection finds a crossed edge, and hasHit is recomputed, so hits that
		/// are all rejected give hasHit false with an empty list.
		/// </summary>
		private PlatformHitResults GatherHitResults(Vector2 prevPoint, Transform originTr, Vector2 direction, float distance) {
			direction = direction.normalized;
			Vector3 from = originTr.position;
			from -= (Vector3)direction * 0.000001f; // To fix hits that don't hit anything but count as hits
			distance += this.GameDeltaTime; // Take into account last update
			if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(from, from + (Vector3)direction * distance, Color.cyan * 1.5f);
			LayerMask mask = LayerMask.GetMask("Platform");
			RaycastHit2D[] hits = Physics2D.RaycastAll(from, direction, distance, mask);
			bool hasHit = hits.Length > 0;
			PlatformHitResults platformHitResults = new PlatformHitResults();
			platformHitResults.hasHit = hasHit;
			if (hasHit) {
				platformHitResults.hits = new List<PlatformHit>();
				for (int i = 0; i < hits.Length; i++) {
					RaycastHit2D hit = hits[i];
					PlatformHit platformHit = new PlatformHit();
					platformHit.hit = hit;
					// Every hit collider is expected to carry a Platform and, as
					// RetrieveHitEdgeDirection casts it, to be a BoxCollider2D.
					platformHit.platform = hit.collider.GetComponent<Platform>();
					platformHit.collider = hit.collider;
					platformHit.hitVector = direction;
					platformHit.nowFromPoint = from;
					platformHit.prevFromPoint = prevPoint;
					platformHit.hitBodyTr = originTr;
					bool validHit = this.RetrieveHitEdgeDirection(ref platformHit);
					if (!validHit) continue;
					platformHitResults.hits.Add(platformHit);

					Debug.DrawLine(from, (from + (Vector3)direction * distance), Color.white);
				}
				platformHitResults.hasHit = platformHitResults.hits.Count > 0;
			}
			return platformHitResults;
		}

		/// <summary>
		/// Works in the collider's frame: the segment from the previous corner to the hit point is
		/// converted there, and the box corners come from size times localScale over 2. Edges are
		/// tried in the order bottom, right, left, top, and the first match wins. Example: for a
		/// 4×1 box at scale 1, TR is (2, 0.5); a segment from (0, 2) to (0, 0.5) misses the other
		/// three edges and touches the top, giving Up.
		/// </summary>
		private bool RetrieveHitEdgeDirection(ref PlatformHit platformHit) {
			Vector2 prevP = platformHit.prevFromPoint;
			Vector2 nowP = platformHit.hit.point;
			List<Direction> directions = this.VectorToDirections(platformHit.hitVector);
			if (ActorMover.DEBUG_DRAW_COLLISIONS) {
				Debug.DrawLine(prevP, nowP, Color.yellow, 0f);
				DebugUtilities.DrawCross(nowP, Color.yellow * 0.7f, 0f);
			}

			prevP = platformHit.collider.transform.InverseTransformPointUnscaled(prevP);
			nowP = platformHit.collider.transform.InverseTransformPointUnscaled(nowP);

			Vector2 colliderHalfSize = (platformHit.collider as BoxCollider2D).size / 2;
			colliderHalfSize.x *= platformHit.collider.transform.localScale.x;
			colliderHalfSize.y *= platformHit.collider.transform.localScale.y;

			Vector2 TR = new Vector2(colliderHalfSize.x, colliderHalfSize.y);
			Vector2 BR = new Vector2(colliderHalfSize.x, -colliderHalfSize.y);
			Vector2 BL = new Vector2(-colliderHalfSize.x, -colliderHalfSize.y);
			Vector2 TL = new Vector2(-colliderHalfSize.x, colliderHalfSize.y);

			Direction hitEdgeDirection = Direction.Still;
			Vector2 intersectionPoint = new Vector2();

			// Without unaligned edges, a box edge is tested only when the ray moves toward it; for
			// example, the bottom edge is tested only when the ray direction includes Up.
			if (ALLOW_UNALIGNED_EDGES || directions.Contains(Direction.Up)) {
				if (this.DetectEdge(ref intersectionPoint, prevP, nowP, BR, BL)) {
					hitEdgeDirection = Direction.Down;
					if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(platformHit.collider.transform.TransformPointUnscaled(BR), platformHit.collider.transform.TransformPointUnscaled(BL), Color.green, 1.0f);
				}
			}
			if (hitEdgeDirection == Direction.Still && (ALLOW_UNALIGNED_EDGES || directions.Contains(Direction.Left))) {
				if (this.DetectEdge(ref intersectionPoint, prevP, nowP, TR, BR)) {
					hitEdgeDirection = Direction.Right;
					if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(platformHit.collider.transform.TransformPointUnscaled(TR), platformHit.collider.transform.TransformPointUnscaled(BR), Color.green, 1.0f);
				}
			}
			if (hitEdgeDirection == Direction.Still && (ALLOW_UNALIGNED_EDGES || directions.Contains(Direction.Right))) {
				if (this.DetectEdge(ref intersectionPoint, prevP, nowP, BL, TL)) {
					hitEdgeDirection = Direction.Left;
					if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(platformHit.collider.transform.TransformPointUnscaled(BL), platformHit.collider.transform.TransformPointUnscaled(TL), Color.green, 1.0f);
				}
			}
			if (hitEdgeDirection == Direction.Still && (ALLOW_UNALIGNED_EDGES || directions.Contains(Direction.Down))) {
				if (this.DetectEdge(ref intersectionPoint, prevP, nowP, TL, TR)) {
					hitEdgeDirection = Direction.Up;
					if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(platformHit.collider.transform.TransformPointUnscaled(TL), platformHit.collider.transform.TransformPointUnscaled(TR), Color.green, 1.0f);
				}
			}

			if (hitEdgeDirection != Direction.Still) {
				if (ActorMover.DEBUG_DRAW_COLLISIONS) DebugUtilities.DrawCross(platformHit.collider.transform.TransformPoint(intersectionPoint), Color.red, 0f);
			}
			else {
				if (ActorMover.DEBUG_DRAW_COLLISIONS) {
					if (prevP != nowP) {
						Debug.LogWarning("No edge direction found! Intersection point: " + intersectionPoint);
					}
					else {
						Debug.LogWarning("No edge direction found (same points)! Intersection point: " + intersectionPoint);
					}
				}
				// The hit is dropped because no edge was crossed.
				return false;
			}

			platformHit.hitEdgeDirection = hitEdgeDirection;
			platformHit.intersectionPoint = intersectionPoint;
			// Both results go back to world space: the point as a position, and the edge's outward
			// unit vector as a direction.
			platformHit.hitEdgePoint = platformHit.collider.transform.TransformPointUnscaled(intersectionPoint);
			platformHit.hitEdgeNormal = platformHit.collider.transform.TransformDirection(this.DirectionToVector(hitEdgeDirection));

			return true;
		}

		/// <summary>
		/// An endpoint lying on the edge is accepted first, the current hit point before the
		/// previous one. Otherwise the segments must properly cross, and the crossing point is
		/// computed.
		/// </summary>
		private bool DetectEdge(ref Vector2 intersectionPoint, Vector2 hitP1, Vector2 hitP2, Vector2 edgeP1, Vector2 edgeP2, bool verbose = false) {
			if (MathHelper.PointLaysOnSegment(edgeP1, edgeP2, hitP2, verbose)) {
				intersectionPoint = hitP2;
				return true;
			}

			if (MathHelper.PointLaysOnSegment(edgeP1, edgeP2, hitP1, verbose)) {
				intersectionPoint = hitP1;
				return true;
			}

			if (MathHelper.AreLineSegmentsCrossing(hitP1, hitP2, edgeP1, edgeP2)) {
				MathHelper.LineLineIntersection(out intersectionPoint, hitP1, hitP2, edgeP1, edgeP2);
				return true;
			}

			return false;
		}

		/// <summary>
		/// The back foot is on ground but the forward foot is not, so the actor stands at a drop.
		/// Horizontal speed stops unless the player pushes along the motion, the edge was already
		/// passed, or an attack skips edges. Either way the edge counts as passed, so the stop
		/// happens once per approach until leaving ground or turning resets it.
		/// </summary>
		private void EdgePassCheck(PlatformHitResults feetForwardDownHit, PlatformHitResults feetBackDownHit) {
			if (!this.aCfg.canStopAtEdges) return;

			if (!feetForwardDownHit.hasHit && feetBackDownHit.hasHit && this.isOnGround) {
				bool stopAtEdge = !((this.velocity.x < 0 && this.input.left) || (this.velocity.x > 0 && this.input.right) || this.hasPassedEdge);
				if (stopAtEdge && this.IsSkippingEdges) stopAtEdge = false;
				if (stopAtEdge) {
					this.ResetVelocityX();
					this.hasPassedEdge = true;
				}
				else {
					this.hasPassedEdge = true;
				}
			}
		}

		private Vector2 DirectionToVector(Direction dir) {
			Vector2 ret = Vector2.zero;
			switch (dir) {
				case Direction.Left: ret = Vector2.left; break;
				case Direction.Right: ret = Vector2.right; break;
				case Direction.Up: ret = Vector2.up; break;
				case Direction.Down: ret = Vector2.down; break;
				case Direction.Still: ret = Vector2.zero; break;
			}
			return ret;
		}

		/// <summary>
		/// Only pure axis vectors map to a direction; any diagonal returns Still.
		/// </summary>
		private Direction VectorToDirection(Vector2 v) {
			Direction dir = Direction.Still;
			if (v.x == 0f && v.y == 0f) dir = Direction.Still;
			else if (v.x > 0 && v.y == 0f) dir = Direction.Right;
			else if (v.x < 0 && v.y == 0f) dir = Direction.Left;
			else if (v.x == 0f && v.y > 0) dir = Direction.Up;
			else if (v.x == 0f && v.y < 0) dir = Direction.Down;
			return dir;
		}

		/// <summary>
		/// Returns up to two entries, such as (1, -1) giving Right and Down; a zero vector gives
		/// only Still.
		/// </summary>
		private List<Direction> VectorToDirections(Vector2 v) {
			List<Direction> directions = new List<Direction>();
			if (v.x == 0f && v.y == 0f) directions.Add(Direction.Still);
			if (v.x > 0) directions.Add(Direction.Right);
			else if (v.x < 0) directions.Add(Direction.Left);
			if (v.y > 0) directions.Add(Direction.Up);
			else if (v.y < 0) directions.Add(Direction.Down);
			return directions;
		}

		/// <summary>
		/// Places the root so the given corner sits at the edge height: an edge at y 1.0 with feet
		/// local y -0.5 puts the root at 1.5. If the corner would jump more than 2 units, the old
		/// position is restored.
		/// </summary>
		private void RepositionY(PlatformHit platformHit, Transform localTr) {
			Vector3 lastPos = this.transform.position;
			float lastPosY = localTr.position.y;

			if (this.transform.position.y < platformHit.platform.transform.position.y) {
				this.transform.SetY(platformHit.hitEdgePoint.y - localTr.localPosition.y);
			}
			else {
				this.transform.SetY(platformHit.hitEdgePoint.y - localTr.localPosition.y);
			}

			float nextPosY = localTr.position.y;
			if (Mathf.Abs(lastPosY - nextPosY) > 2) {
				this.transform.position = lastPos;
			}
		}

		/// <summary>
		/// The horizontal counterpart: the corner's local x is mirrored by facing, and a shift of
		/// more than 2 units is undone and logged.
		/// </summary>
		private void RepositionX(PlatformHit platformHit, Transform localTr) {
			Vector3 lastPos = this.transform.position;
			float lastPosX = localTr.position.x;

			if (this.transform.position.x < platformHit.platform.transform.position.x) {
				this.transform.SetX(platformHit.hitEdgePoint.x - this.MatchFacing(localTr.localPosition).x);
			}
			else {
				this.transform.SetX(platformHit.hitEdgePoint.x - this.MatchFacing(localTr.localPosition).x);
			}

			float nextPosX = localTr.position.x;
			if (Mathf.Abs(lastPosX - nextPosX) > 2) {
				Debug.LogError("SAFE CHECK - please report this collision as an error");
				Debug.Log(platformHit);
				this.transform.position = lastPos;
			}
		}

		private void RepositionOnHitEdge(PlatformHit platformHit) {
			this.RepositionOnHitEdge(platformHit, platformHit.hitBodyTr);
		}

		/// <summary>
		/// Puts the given corner exactly on the edge point. If the root would move more than about
		/// 0.71 units (squared distance 0.5), the old position is restored and the details are
		/// logged.
		/// </summary>
		private void RepositionOnHitEdge(PlatformHit platformHit, Transform cornerTr) {
			Vector3 lastPos = this.transform.position;

			this.transform.position = platformHit.hitEdgePoint;
			this.transform.position -= this.MatchFacing(cornerTr.localPosition);
			Vector3 nextPos = this.transform.position;
			if (Vector2.SqrMagnitude(lastPos - nextPos) > 0.5f) {
				DebugUtilities.DrawCross(cornerTr.position, Color.white, 0.2f);
				DebugUtilities.DrawCross(platformHit.hitEdgePoint, Color.magenta, 0.2f);
				DebugUtilities.DrawCross(platformHit.intersectionPoint, Color.red, 0.2f);
				Debug.LogError("SAFE CHECK - please report this collision as an error");
				Debug.Log(platformHit);
				Debug.Log("MatchFacing " + this.MatchFacing(cornerTr.localPosition));
				Debug.Log("nextPos " + nextPos);
				Debug.Log("lastPos " + lastPos);
				this.transform.position = lastPos;
			}
		}

		private void LeaveGround() {
			this.SetOnGround(false, true);
			this.onLeavingGround.Trigger();
		}

		/// <summary>
		/// SetOnGround runs first so its landing side effects apply before vertical speed is
		/// cleared and the landing events fire.
		/// </summary>
		private void LandOnGround() {
			this.SetOnGround(true);
			this.ResetVelocityY();
			this.onLanding.Trigger();
			this.attackHandler.PokeWithLanding();
			this.life.ResetKiller();
			this.ClearCharge();
		}

		/// <summary>
		/// Does nothing when the value is unchanged, so its side effects run only on transitions.
		/// With checkJump and airCountsAsFirstJump set, leaving ground sets the jump counter to 1,
		/// so walking off a ledge uses up the first jump.
		/// </summary>
		public void SetOnGround(bool choice, bool checkJump = false) {
			if (this.isOnGround == choice) return;
			if (ActorMover.VERBOSE_GROUND) Debug.Log("Set ground on: " + choice);
			this.isOnGround = choice;
			if (this.isOnGround) {
				this.jumpsHandler.ResetJumpCounter();
				if (this.aCfg.stopLateralMovementOnLanding) this.ResetVelocityX();
				if (this.aCfg.movementCooldownAfterLanding.On) this.frozenAllControls.SetOnTemporary(this.aCfg.movementCooldownAfterLanding.Value);
			}
			else {
				this.hasPassedEdge = false;
				if (this.walkingPlatform) this.walkingPlatform.currentMovers.Remove(this);
				this.walkingPlatform = null;
				if (checkJump) {
					if (this.aCfg.airCountsAsFirstJump) this.JumpsHandler.ForceJumpCounter(1);
					else this.jumpsHandler.ResetJumpCounter();
				}
			}
		}

		/// <summary>
		/// Acceleration is rebuilt from zero every tick, so releasing a key stops its push on the
		/// next tick.
		/// </summary>
		private void HandleInput() {
			this.isMovingLaterally = false;
			this.acceleration = Vector2.zero;

			// First handle events like attacks, because they can change the states that are used next

			bool pokingAttack = this.attackHandler.IsPerformingMainAttack;
			if (pokingAttack && this.input.attack) {
				this.attackHandler.PokeWithKey();
			}

			bool canMove = this.CanControlMovements;
			// Out-of-control actors may steer in the air when configured, but canJump stays false
			// for them.
			if (this.IsOutOfControl && this.aCfg.allowOutOfControlMinorAirMovement) canMove = true;
			bool canAttack = this.aCfg.attacksEnabled && !this.IsOutOfControl && this.CanControlAttacks;
			bool canJump = this.CanControlMovements;

			// HandleAttack can clear canMove and canJump through ref, freezing movement while
			// charging or attacking.
			if (canAttack) this.HandleAttack(ref canMove, ref canJump);

			// Handle movements
			if (canMove) {
				// If opposite keys are held together, the later assignment wins: right over left,
				// up over down.
				if (this.input.left) this.MoveLeft();
				if (this.input.right) this.MoveRight();
				if (this.input.down) this.MoveDown();
				if (this.input.up) this.MoveUp();
			}

			// Anything that should be lagged
			if (canJump && this.input.jumpPressed) {
				// The jump runs after jumpInputLagMS, and clearing jumpPressed keeps one press
				// from queuing more than one jump.
				this.Delay(this.aCfg.jumpInputLagMS, this.DoJump);
				this.input.jumpPressed = false;
			}
		}

		/// <summary>
		/// Chooses the parameters when the delayed jump runs, not when it was pressed. The base
		/// jump index is capped at the last entry: with 3 entries and counter 5, index 2 is used.
		/// </summary>
		private void DoJump() {
			ActorConfig.JumpParameters jumpParams;
			if (this.IsHuggingWall) {
				jumpParams = this.aCfg.wallJump;
			}
			else {
				int jumpCounter = Mathf.Min(this.jumpsHandler.JumpsCounter, this.aCfg.baseJumps.Length - 1);
				jumpParams = this.aCfg.baseJumps[jumpCounter];
			}
			this.JumpsHandler.Jump(jumpParams);
		}

		/// <summary>
		/// Starts only with movement control and only on the first contact. Facing follows the hit
		/// edge: a Left edge gives Facing.Left, any other edge gives Facing.Right. With a latch
		/// time set, gravity is off until a scheduled ResetGravity restores it.
		/// </summary>
		private void HugWall(Direction wallDirection) {
			if (!this.CanControlMovements) return;
			if (this.isHuggingWall) return;

			this.isHuggingWall = true;
			this.SetFacing(this.GetFacing(wallDirection));
			this.ResetVelocityX();
			this.ResetVelocityY();
			if (this.aCfg.wallLatchTime.On) {
				this.InvokeMethod(this.ResetGravity, this.aCfg.wallLatchTime.Value);
				this.SetGravity(false);
			}
			this.jumpsHandler.ResetJumpCounter();
			this.ClearCharge();
			if (ActorMover.VERBOSE_HUG_WALL) Debug.Log("HUG WALL START");
			this.onHugWallStart.Trigger();
		}

		/// <summary>
		/// Cancels any pending gravity restore and restores gravity at once.
		/// </summary>
		private void ResetHugWall() {
			if (!this.isHuggingWall) return;
			this.isHuggingWall = false;
			this.CancelInvokeMethod(this.ResetGravity);
			this.ResetGravity();
			if (ActorMover.VERBOSE_HUG_WALL) Debug.Log("HUG WALL END");
			this.onHugWallEnd.Trigger();
		}

		public void MoveStateReset() {
			this.ResetHugWall();
		}

		/// <summary>
		/// Fires onClearCharge with the slot's current attack, which stays null when no charge was
		/// started, then forgets the slot.
		/// </summary>
		private void ClearCharge() {
			this.isCharging = false;
			this.onClearCharge.Trigger(this.chargingAttackSlot.attack);
			this.chargingAttackSlot.attack = null;
		}

		public void AttackStateReset() {
			this.ClearCharge();
			this.attackPerformedForThisPress = true;
			this.attackPressTime = 0;
		}

		/// <summary>
		/// Tracks press time while attack is held. Crossing chargeThreshold picks a charge slot,
		/// reaching chargeMax can fire automatically, and releasing fires a Charged or Basic attack
		/// depending on the press time. For example, with threshold 0.3, a 0.1 s tap fires Basic on
		/// release, while a 0.5 s hold with a charge slot fires Charged with its ratio.
		/// </summary>
		private void HandleAttack(ref bool canMove, ref bool canJump) {
			Direction playerKeysAttackDir = this.GetAttackDirection();

			bool doAttack = false;
			AttackType type = AttackType.Basic;

			bool downPress = !this.attackWasPressed && this.input.attack;
			this.attackWasPressed = this.input.attack;
			if (downPress) this.attackPerformedForThisPress = false;
			// The second clause keeps charging after release while the charged attack may only
			// fire at full charge.
			if ((this.input.attack && !this.attackPerformedForThisPress) || (this.isCharging && this.chargingAttackSlot.attack.canTriggerOnlyAfterMaxCharge && !this.HasReachedMaxCharge)) {
				// Started holding attack
				if (this.powerHandler.HasPowerActive(PowerType.Ultimate)) {
					doAttack = true;
					type = AttackType.Ultimate;
				}
				else {
					this.attackPressTime += this.GameDeltaTime;
					this.SetDebugColor(this.attackPressTime >= this.aCfg.chargeThreshold ? Color.yellow : Color.white);
					// Show a debug tint when the attack is charged
					canMove = false;
					canJump = false;
					if (this.HasReachedMinCharge && !this.isCharging) {
						this.chargingAttackSlot = this.attackHandler.GetAttackSlot(playerKeysAttackDir, true, !this.isOnGround);
						if (this.chargingAttackSlot.attack != null) {
							this.isCharging = true;
							this.ResetVelocity();
							this.onStartCharge.Trigger(this.chargingAttackSlot.attack);
						}
						else {
							doAttack = true;
							type = AttackType.Basic;
						}
					}
					if (this.HasReachedMaxCharge && this.isCharging && this.chargingAttackSlot.attack.autoTriggerAtMaxCharge) {
						this.attackPressTime = this.aCfg.chargeMax;
						doAttack = true;
						type = AttackType.Charged;
					}
					if (this.isCharging) {
						this.onStepCharge.Trigger(this.chargingAttackSlot.attack, this.ChargeRatio);
					}
				}
			}
			else if (this.attackPressTime > 0) {
				doAttack = true;
				type = this.attackPressTime >= this.aCfg.chargeThreshold ? AttackType.Charged : AttackType.Basic;
			}


			if (doAttack && !this.attackPerformedForThisPress) {
				canMove = false;
				canJump = false;

				// A Charged request without a charge slot falls back to Basic.
				if (type == AttackType.Charged && this.chargingAttackSlot.attack == null) {
					type = AttackType.Basic;
				}

				bool success = false;

				// A configured test attack replaces every attack type.
				if (MonoSingleton<GameController>.I.MatchConfig.gmConfig.testAttack != null) {
					success = true;
					this.attackHandler.PerformCustomAttack(MonoSingleton<GameController>.I.MatchConfig.gmConfig.testAttack, true, true);
				}
				else {
					switch (type) {
						case AttackType.Ultimate:
							success = true;
							this.attackHandler.PerformCustomAttack(this.cCfg.ultimateAttack, true, true);
							this.powerHandler.StopCurrentPower();
							break;
						case AttackType.Basic:
							success = this.attackHandler.PerformAttackAtSlot(playerKeysAttackDir, false, !this.isOnGround, 0f);
							break;
						case AttackType.Charged:
							success = this.attackHandler.PerformAttackAtSlot(this.chargingAttackSlot, this.ChargeRatio);
							if (success) {
								this.onCompleteCharge.Trigger(this.chargingAttackSlot.attack, this.ChargeRatio);
								this.ClearCharge();
							}
							break;
					}
				}

				// On failure the press stays unconsumed, so a held button keeps accumulating and
				// can try again.
				if (success) {
					this.attackPerformedForThisPress = true;
					this.Invulnerable.SetOff();
					this.MoveStateReset();
				}

				// Runs whether or not the attack succeeded.
				this.attackPressTime = 0f;
			}
		}

		/// <summary>
		/// Priority is up, then right, then left, then down. Left and right are made
		/// facing-relative, so pressing left while facing left yields Right, meaning forward.
		/// </summary>
		private Direction GetAttackDirection() {
			Direction playerKeysAttackDir;
			if (this.input.up) playerKeysAttackDir = Direction.Up;
			else if (this.input.right) playerKeysAttackDir = this.AlignToFacing(Direction.Right);
			else if (this.input.left) playerKeysAttackDir = this.AlignToFacing(Direction.Left);
			else if (this.input.down) playerKeysAttackDir = Direction.Down;
			else playerKeysAttackDir = Direction.Still;
			return playerKeysAttackDir;
		}

		private void MoveLeft() {
			this.isMovingLaterally = true;
			this.acceleration.x = -this.CurrentAccelerationX;
		}

		private void MoveRight() {
			this.isMovingLaterally = true;
			this.acceleration.x = this.CurrentAccelerationX;
		}

		/// <summary>
		/// No vertical push on ground. Out-of-control uses its own value for both up and down.
		/// </summary>
		private void MoveDown() {
			float accelY = this.isOnGround ? 0f : this.aCfg.airAccelYDown;
			if (this.IsOutOfControl) accelY = this.aCfg.outOfControlAirAccelY;
			this.acceleration.y = -accelY;
		}

		private void MoveUp() {
			float accelY = this.isOnGround ? 0f : this.aCfg.airAccelYUp;
			if (this.IsOutOfControl) accelY = this.aCfg.outOfControlAirAccelY;
			this.acceleration.y = accelY;
		}

		/// <summary>
		/// Quadratic drag of factor times speed squared over 2, against the motion. At speed 10,
		/// factor 0.1 and a step of 0.02, the speed drops by 0.1 to 9.9. If the step would reverse
		/// the direction, the velocity is zeroed instead.
		/// </summary>
		private void ApplyDrag(float dragFactor) {
			Vector2 drag = -this.velocity.normalized * dragFactor * this.velocity.sqrMagnitude / 2;
			Vector2 prevNorm = this.velocity.normalized;
			this.velocity += drag * this.GameDeltaTime;
			Vector2 newNorm = this.velocity.normalized;
			if (Vector2.Dot(prevNorm, newNorm) < 0) this.ResetVelocity();
		}

		/// <summary>
		/// Applies facing, drag, acceleration and gravity, then the speed caps, then the snap to
		/// stillness.
		/// </summary>
		private void VelocityUpdate() {
			if (this.CanControlMovements || this.aCfg.applyFacingWithoutMovementControl) {
				// Facing turns automatically only on ground, on real lateral input, and outside
				// main attacks.
				if (this.isOnGround && Mathf.Abs(this.acceleration.x) > 0.01f && this.CanAutoChangeFacing) {
					this.SetFacing((acceleration.x > 0) ? Facing.Right : Facing.Left);
				}
			}

			// Drag also applies whenever no match is playing, so the actor settles even while
			// frozen.
			if (this.CanControlMovements || this.aCfg.applyDragWithoutMovementControl || !MonoSingleton<MatchController>.I.IsPlaying) {
				Vector2 drag = -this.velocity.normalized * this.CurrentDrag * this.velocity.sqrMagnitude / 2;
				Vector2 prevNorm = this.velocity.normalized;
				this.velocity += drag * this.GameDeltaTime;
				Vector2 newNorm = this.velocity.normalized;
				if (Vector2.Dot(prevNorm, newNorm) < 0) this.ResetVelocity();
			}

			this.velocity += this.acceleration * this.GameDeltaTime;
			Vector2 gravity = Vector2.down * this.aCfg.gravityForce;
			// Gravity applies only in the air, only when gravity is enabled, and, for
			// out-of-control actors, only if the config allows it.
			if (!this.isOnGround) {
				if (!this.IsOutOfControl || this.aCfg.outOfControlGravity) {
					if (this.applyGravity) this.velocity += gravity * this.GameDeltaTime;
				}
			}

			if (this.CanControlMovements || !MonoSingleton<MatchController>.I.IsPlaying) {
				if (this.isOnGround) {
					// On ground the whole velocity vector is capped by maxGroundSpeedX, not only
					// its x part.
					this.velocity = this.velocity.ClampMagnitude(this.aCfg.maxGroundSpeedX);
				}
				else {
					if (this.aCfg.maxFallingSpeed.On) this.velocity.y = this.velocity.y.ClampMangitudeMin(this.aCfg.maxFallingSpeed.Value);
					if (this.aCfg.maxRisingSpeed.On) this.velocity.y = this.velocity.y.ClampMangitudeMax(this.aCfg.maxRisingSpeed.Value);
					this.velocity.x = this.velocity.x.ClampMagnitude(this.aCfg.maxLateralSpeedAir);
				}
			}

			if (this.CanControlMovements || !MonoSingleton<MatchController>.I.IsPlaying) {
				// Without lateral input, slow ground drift below velocityForStill is snapped to
				// zero.
				if (this.isOnGround && !this.input.left && !this.input.right && this.velocity.x.Abs() < this.aCfg.velocityForStill) {
					this.ResetVelocityX();
				}
			}
		}

		/// <summary>
		/// Records the corners before moving, so the next tick's rays cover this tick's
		/// displacement.
		/// </summary>
		private void MovementUpdate() {
			this.prevFeetForward = this.feetTrForward.position;
			this.prevFeetBack = this.feetTrBack.position;
			this.prevHeadForward = this.headTrForward.position;
			this.prevHeadBack = this.headTrBack.position;
			this.prevPosition = this.transform.position;

			this.transform.position += (Vector3)(this.velocity * this.GameDeltaTime);
		}

		/// <summary>
		/// Shifts the stored previous positions too, so the next collision segments do not treat
		/// the offset as movement.
		/// </summary>
		public void OffsetPosition(Vector2 offset) {
			this.prevFeetForward += offset;
			this.prevFeetBack += offset;
			this.prevHeadForward += offset;
			this.prevHeadBack += offset;
			this.prevPosition += offset;
			this.transform.position += (Vector3)offset;
		}

		/// <summary>
		/// Horizontal input is facing-relative: +x pushes toward the facing side. Any upward result
		/// ends grounding.
		/// </summary>
		public void AddVelocity(Vector2 addedVelocity) {
			this.velocity.x += this.MatchFacing(addedVelocity.x);
			this.velocity.y += addedVelocity.y;
			if (this.velocity.y > 0) this.SetOnGround(false, true);
			if (this.verboseVelocityChange) Debug.Log("Added velocity (now " + this.velocity + ")");
		}

		public void ForceVelocity(Vector2 _velocity) {
			if (this.verboseVelocityChange) Debug.Log("Forced V: " + _velocity);
			this.velocity = _velocity;
		}

		public void ResetVelocity() {
			if (this.verboseVelocityChange) Debug.Log("RESET V");
			this.velocity = Vector2.zero;
		}

		private void ResetVelocityY() {
			if (this.verboseVelocityChange) Debug.Log("RESET V Y");
			velocity.y = 0f;
		}

		private void ResetVelocityX() {
			if (this.verboseVelocityChange) Debug.Log("RESET V X");
			velocity.x = 0f;
		}

		public void ResetGravity() {
			this.applyGravity = true;
		}

		public void SetGravity(bool choice) {
			this.applyGravity = choice;
		}

		/// <summary>
		/// Rotating facingBody 180° about Y swaps the world sides of the forward and back corners.
		/// Their previous positions are resynced so the next rays do not span the flip, and the
		/// edge-pass state resets.
		/// </summary>
		public void SetFacing(Facing facing) {
			if (this.facing == facing) return;
			this.facing = facing;
			this.facingBody.transform.localEulerAngles = new Vector3(0, facing == Facing.Right ? 0 : 180, 0);
			this.prevFeetForward = this.feetTrForward.position;
			this.prevFeetBack = this.feetTrBack.position;
			this.prevHeadForward = this.headTrForward.position;
			this.prevHeadBack = this.headTrBack.position;
			this.prevPosition = this.transform.position;
			this.hasPassedEdge = false;
		}

		public void InvertFacing() {
			this.SetFacing(this.facing == Facing.Left ? Facing.Right : Facing.Left);
		}

		public Vector3 MatchFacingEuler(Vector3 eul) {
			if (this.facing == Facing.Left) eul.y += 180;
			return eul;
		}

		public Vector3 MatchFacing(Vector3 v) {
			if (this.facing == Facing.Left) v.x *= -1f;
			return v;
		}

		public Vector2 MatchFacing(Vector2 v) {
			if (this.facing == Facing.Left) v.x *= -1f;
			return v;
		}

		public float MatchFacing(float v) {
			if (this.facing == Facing.Left) v *= -1f;
			return v;
		}

		/// <summary>
		/// Mirrors Left and Right when facing left; Up, Down and Still are unchanged.
		/// </summary>
		private Direction AlignToFacing(Direction dir) {
			if (this.facing == Facing.Left) {
				if (dir == Direction.Left) return Direction.Right;
				else if (dir == Direction.Right) return Direction.Left;
			}
			return dir;
		}

		private Facing GetFacing(Direction dir) {
			return dir == Direction.Left ? Facing.Left : Facing.Right;
		}

		#region AUXILIARY

		#region OUT OF CONTROL
		public bool IsOutOfControl { get { return this.outofControl.On; } }

		/// <summary>
		/// Also tints the debug mesh red or white according to the out-of-control effect.
		/// </summary>
		private void SetOutOfControl(bool choice) {
			this.outofControl.On = choice;
			this.SetDebugColor(this.outofControl ? Color.red : Color.white);
		}

		private void HandleRegainControl() {
			if (this.debugOutOfControl) Debug.Log("Regaining from out of control");

			//Check collisions to lock into place
			this.CheckRegainControlCollision();
		}

		/// <summary>
		/// After knockback ends, casts along the current velocity from a point backed up behind the
		/// last position, and snaps onto the first bounceable platform. The corner used is picked
		/// by the velocity quadrant relative to facing. Purely horizontal or vertical velocity
		/// picks no corner, and the body is left where it is.
		/// </summary>
		private void CheckRegainControlCollision() {
			// At speed 10 with a step of 0.02, distance is 0.2 and the cast starts 0.4 behind
			// prevPosition.
			float distance = this.velocity.magnitude * this.GameDeltaTime;
			float extraDistance = distance * 2f;
			Vector2 from = this.prevPosition;
			from -= this.velocity.normalized * extraDistance;//import to still not collide, continuing movement will bring the actor in
			extraDistance = extraDistance * 2;
			if (ActorMover.DEBUG_DRAW_COLLISIONS) Debug.DrawLine(from, (from + this.velocity.normalized * extraDistance), Color.magenta);

			PlatformHitResults hitResults = this.GatherHitResults(from, this.transform, this.velocity, distance);
			if (hitResults.hasHit) {
				if (hitResults.hits.Any(h => h.platform.CanBounceOn(h))) {
					PlatformHit platformHit = hitResults.hits.First(h => h.platform.CanBounceOn(h));
					Debug.Log("HAS HIT " + platformHit);
					Vector2 facingVelocity = this.MatchFacing(this.velocity);
					Transform hitBodyTr = null;
					// The corner facing the motion is used: moving up and forward uses the forward
					// head, and moving down and backward uses the back feet.
					if (facingVelocity.x > 0 && facingVelocity.y > 0) hitBodyTr = this.headTrForward;
					else if (facingVelocity.x < 0 && facingVelocity.y > 0) hitBodyTr = this.headTrBack;
					else if (facingVelocity.x > 0 && facingVelocity.y < 0) hitBodyTr = this.feetTrForward;
					else if (facingVelocity.x < 0 && facingVelocity.y < 0) hitBodyTr = this.feetTrBack;
					if (hitBodyTr != null) this.RepositionOnHitEdge(platformHit, hitBodyTr);
					this.ResetVelocity();
					if (this.debugOutOfControl) {
						DebugUtilities.DrawCross(this.transform.position, Color.green);
						Debug.Log("Out of control REGAIN!");
					}
				}
			}
		}
		#endregion


		#region FROZEN PARTS
		/// <summary>
		/// Each status effect is tested as a boolean; any one that is active blocks movement.
		/// </summary>
		private bool CanControlMovements {
			get {
				if (this.IsOutOfControl) return false;
				if (this.frozenAllControls) return false;
				if (this.frozenMovements) return false;
				return true;
			}
		}

		/// <summary>
		/// The same checks as movement, but frozenAttacks replaces frozenMovements.
		/// </summary>
		private bool CanControlAttacks {
			get {
				if (this.IsOutOfControl) return false;
				if (this.frozenAllControls) return false;
				if (this.frozenAttacks) return false;
				return true;
			}
		}

		public bool FrozenAllControls { get { return this.frozenAllControls; } }
		#endregion


		/// <summary>
		/// Does nothing unless debugOnMesh is set, and draws at half opacity.
		/// </summary>
		private void SetDebugColor(Color color) {
			if (!this.debugOnMesh) return;
			color.a = 0.5f;
			this.debugMeshRenderer.material.color = color;
		}

		/// <summary>
		/// Renames the GameObject after the character's code name and takes the actor config from
		/// the character config.
		/// </summary>
		public void SetCharacter(CharacterConfig charConfig) {
			this.name = "ACTOR_" + charConfig.codeName;
			this.cCfg = charConfig;
			this.aCfg = charConfig.actorConfig;
		}

		#endregion
	}
}
