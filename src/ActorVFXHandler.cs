/*
 * Spawns visual effects for the same actor events the sound handler listens to, plus platform
 * bounces. The SpawnVFX override is the common path: it tints each spawned clip with the actor's
 * identification colour, places it at the actor and parents it when the clip is in local space.
 * Handlers then adjust placement or direction afterwards. Wall-latch, out-of-control and power orb
 * effects are looping pairs, started and stopped by the same lookup and parented to the actor so
 * they follow it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
public class ActorVFXHandler : AbstractVFXHandler {
	[Header("References")]
	public ActorMover actorMover;
	public ActorAttackHandler attackHandler;

	/// <summary>
	/// Same subscriptions as the sound handler with onBounce added. Both references must be
	/// assigned before Start runs.
	/// </summary>
	private void Start() {
		actorMover.onRespawn += HandleRespawn;
		actorMover.onDeath += HandleDeath;
		
		actorMover.onJump += HandleJump;
		actorMover.onHugWallStart += HandleHugWallStart;
		actorMover.onHugWallEnd += HandleHugWallEnd;
		actorMover.onLeavingGround += HandleLeavingGround;
		actorMover.onBounce += HandleBounce;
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

		actorMover.PowerHandler.onPowerStart += HandlePowerStart;
		actorMover.PowerHandler.onPowerStop += HandlePowerStop;
	}

	private void HandleRespawn() {
		SpawnCharacterVFX(FeedbackType.Respawn);
	}

	private void HandleDeath(ActorMover mover) {
		// The KO effect's first child ParticleSystem takes the dying mover's identification
		// colour. Its forward is set to point from this object toward the world origin, e.g. at
		// (10,0,0) it faces along (-1,0,0).
		VfxClip fx = SpawnCharacterVFX(FeedbackType.KO);
		if (fx != null) {
			ParticleSystem.MainModule main = fx.GetComponentInChildren<ParticleSystem>().main;
			main.startColor = GameController.I.PlayersManager.GetIdentificationColor(mover);
			fx.transform.forward = Vector3.zero - transform.position;
		}
	}

	private void HandleHurt(BlowParams blowParams) {
		// As for the sound, the damage type is resolved with the attacker's config.
		VfxClip hurtFx = SpawnVFX(GameController.I.VFXManager.GetHurtVFX(blowParams.attackPart.GetDamageType(blowParams.attacker.cCfg), blowParams.attackPart.strength));
		// The effect is turned to face along the push direction; the Vector2 becomes a Vector3
		// with z = 0.
		if (hurtFx != null) {
			hurtFx.transform.forward = blowParams.pushDirection;
		}
	}

	private void HandleInvulnerableStart() {
	}

	private void HandleInvulnerableEnd() {
	}

	private void HandleBlockingStart() {
	}

	private void HandleBlockingEnd() {
	}

	private void HandleStartCharge(Attack attack) {
		// The charge effect is looked up by the attack with the "-Charge" suffix. Its local
		// rotation is then mirrored to the actor's facing, unless nothing was spawned.
		VfxClip attackChargeVfxPrefab = GameController.I.VFXManager.GetAttackSpecialVFX(actorMover.cCfg, attack, "-Charge");
		VfxClip vfxClip = SpawnVFX(attackChargeVfxPrefab);
		
		if (vfxClip == null) {
			return;
		}

		vfxClip.transform.localEulerAngles = actorMover.MatchFacingEuler(vfxClip.transform.localEulerAngles);	
	}

	private void HandleCompleteCharge(Attack attack, float chargeRatio) {
	}

	private void HandleClearCharge(Attack attack) {
	}

	private void HandleCharge(Attack attack, float chargeRatio) {
	}

	private void HandleAttackPartStart(AttackPart attackPart) {
		// Recolours effects already under the attack part, inactive ones included, so they show
		// the team colour once enabled.
		var vfxChildren = attackPart.gameObject.GetComponentsInChildren<VfxClip>(includeInactive: true);
		foreach (var vfxChild in vfxChildren) {
			vfxChild.AssignTeamColor(GameController.I.PlayersManager.GetIdentificationColor(actorMover));
		}
		var partVfxPrefabs = GameController.I.VFXManager.GetAttackPartVFXs(actorMover.cCfg, attackPart);
		foreach (VfxClip vfxPrefab in partVfxPrefabs) {
			VfxClip vfxClip = SpawnVFX(vfxPrefab);
			if (vfxClip == null) {
				continue;
			}
			// SpawnVFX has already placed the clip at the actor. This override moves it to the
			// attack part, so it must come after the spawn.
			if (vfxPrefab.spawnOnAttackPart) {
				vfxClip.transform.position = attackPart.transform.position;
			}
			vfxClip.transform.localEulerAngles = actorMover.MatchFacingEuler(vfxClip.transform.localEulerAngles);
		}
	}

	private void HandleAttackStart(Attack attack) {
	}

	private void HandleAttackEnd(Attack attack) {
	}

	private void HandleHugWallStart() {
		// The looping latch effect is parented to the actor so it follows it. HandleHugWallEnd
		// stops it through the same WallLatch lookup.
		VfxClip wallLatchVfx = StartLoopCharacterVFX(FeedbackType.WallLatch);
		if (wallLatchVfx == null) {
			return;
		}
		AttachFX(wallLatchVfx);
	}

	private void HandleHugWallEnd() {
		StopLoopCharacterVFX(FeedbackType.WallLatch);
	}

	private void HandleJump() {
		SpawnCharacterVFX(FeedbackType.Jump);
	}

	private void HandleLeavingGround() {
	}

	private void HandleLanding() {
		SpawnCharacterVFX(FeedbackType.Land);
	}

	private void HandleBadLanding() {
		SpawnCharacterVFX(FeedbackType.BadLanding);
	}

	private void HandleOutOfControl() {
		// Runs the same way as the wall latch: the loop is started, attached, and later stopped by
		// HandleRegainControl with the same feedback type.
		VfxClip oocVfx = StartLoopCharacterVFX(FeedbackType.OutOfControl);
		if (oocVfx == null) {
			return;
		}
		AttachFX(oocVfx);
	}

	private void HandleRegainControl() {
		StopLoopCharacterVFX(FeedbackType.OutOfControl);
	}

	private void HandleBounce(ActorMover.PlatformHit platformHit) {
		VfxClip bounceFX = SpawnCharacterVFX(FeedbackType.Bounce);
		if (bounceFX == null) {
			return;
		}
		// Replaces the actor position set in SpawnVFX with the platform's hit point, and turns the
		// effect to face along the edge normal.
		bounceFX.SetPosition(platformHit.hitEdgePoint);
		bounceFX.transform.forward = platformHit.hitEdgeNormal;
	}
	
	private void HandlePowerStart(PowerBehaviour powerBehaviour) {
		// Uses the same "PowerOrb-" key scheme as the sound handler. The stop lookup must produce
		// the same key to end the loop.
		VfxClip vfxClip = StartLoop(GameController.I.VFXManager.GetCustom("PowerOrb-" + powerBehaviour.powerType));
		if (vfxClip == null) {
			return;
		}
		AttachFX(vfxClip);
	}

	private void HandlePowerStop(PowerBehaviour powerBehaviour) {
		StopLoop(GameController.I.VFXManager.GetCustom("PowerOrb-" + powerBehaviour.powerType));
	}

	private void AttachFX(VfxClip fx) {
		// SetParent without the second argument keeps the world position, so the effect stays
		// where it is and only follows the actor from then on.
		fx.transform.SetParent(this.transform);
	}

	protected override VfxClip SpawnVFX(VfxClip vfxPrefab) {
		// Returns null when the base spawn yields nothing, so every caller null-checks before
		// touching the clip.
		VfxClip vfxClip = base.SpawnVFX(vfxPrefab);
		if (vfxClip == null) {
			return null;
		}
		vfxClip.AssignTeamColor(GameController.I.PlayersManager.GetIdentificationColor(actorMover));
		vfxClip.SetPosition(this.transform.position);
		
		if (vfxClip.localSpace) {
			// Only local-space clips are parented, keeping their world position. Other clips stay
			// where spawned while the actor moves.
			vfxClip.transform.SetParent(this.transform, worldPositionStays: true);
		}

		return vfxClip;
	}
	
	/// <summary>
	/// Looks up the clip by this actor's config and feedback type. The two loop helpers below use
	/// the same lookup, so a stop finds the prefab its start used.
	/// </summary>
	private VfxClip SpawnCharacterVFX(FeedbackType type) {
		VfxClip vfxPrefab = GameController.I.VFXManager.GetCharacterVFX(actorMover.cCfg, type);
		return SpawnVFX(vfxPrefab);
	}
	
	private VfxClip StartLoopCharacterVFX(FeedbackType type) {
		VfxClip vfxPrefab = GameController.I.VFXManager.GetCharacterVFX(actorMover.cCfg, type);
		return StartLoop(vfxPrefab);
	}

	private void StopLoopCharacterVFX(FeedbackType type) {
		VfxClip vfxPrefab = GameController.I.VFXManager.GetCharacterVFX(actorMover.cCfg, type);
		StopLoop(vfxPrefab);
	}
}
}
