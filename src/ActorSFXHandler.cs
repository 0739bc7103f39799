/*
 * Turns the actor's movement, attack, damage, status and power events into sound playback. Start
 * subscribes one handler per event on actorMover, attackHandler and the actor's Invulnerable,
 * Blocking and PowerHandler objects. Many handlers are empty, so those events make no sound. Most
 * sounds come from SFXManager by this actor's config and a FeedbackType. Hurt sounds use the
 * attacker's config, and power orb sounds loop from power start until the matching stop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
public class ActorSFXHandler : AbstractSFXHandler {
	[Header("References")]
	public ActorMover actorMover;
	public ActorAttackHandler attackHandler;

	/// <summary>
	/// Both references are dereferenced here, so they must be assigned before Start runs or it
	/// throws and no later subscription happens.
	/// </summary>
	private void Start() {
		actorMover.onRespawn += HandleRespawn;
		actorMover.onDeath += HandleDeath;
		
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

		actorMover.PowerHandler.onPowerStart += HandlePowerStart;
		actorMover.PowerHandler.onPowerStop += HandlePowerStop;
	}

	private void HandleRespawn() {
	}

	private void HandleDeath(ActorMover mover) {
		// KO passes playSeparately true and reparent false, the reverse of the defaults every
		// other character sound uses through the overload below.
		PlaySFX(FeedbackType.KO, playSeparately: true, reparent: false);
	}

	private void HandleHurt(BlowParams blowParams) {
		// The damage type comes from the attacker's config, not this actor's. The clip is then
		// chosen by that type together with the attack part's strength.
		AudioClip hurtSfx = GameController.I.SFXManager.GetHurtSFX(blowParams.attackPart.GetDamageType(blowParams.attacker.cCfg), blowParams.attackPart.strength);
		PlaySFX(hurtSfx);
	}

	private void HandleInvulnerableStart() {
	}

	private void HandleInvulnerableEnd() {
	}

	private void HandleBlockingStart() {
		PlaySFX(FeedbackType.Block);
	}

	private void HandleBlockingEnd() {
	}

	private void HandleStartCharge(Attack attack) {
		PlaySFX(FeedbackType.Charge);
	}

	private void HandleCompleteCharge(Attack attack, float chargeRatio) {
	}

	private void HandleClearCharge(Attack attack) {
	}

	private void HandleCharge(Attack attack, float chargeRatio) {
	}

	private void HandleAttackPartStart(AttackPart attackPart) {
		// A clip set directly on the attack part wins. Otherwise the manager picks one from this
		// actor's config and the part.
		if (attackPart.customSfx != null) {
			PlaySFX(attackPart.customSfx);
		} else {
			AudioClip attackPartSfx = GameController.I.SFXManager.GetAttackSFX(actorMover.cCfg, attackPart);
			PlaySFX(attackPartSfx);
		}
	}

	private void HandleAttackStart(Attack attack) {
		// Attacks only make a sound when they carry their own clip. noAutoStopSfx is passed as the
		// second argument of the base PlaySFX.
		if (attack.customSfx != null) {
			PlaySFX(attack.customSfx, attack.noAutoStopSfx);
		}
	}

	private void HandleAttackEnd(Attack attack) {
	}

	private void HandleHugWallStart() {
	}

	private void HandleHugWallEnd() {
	}

	private void HandleJump() {
		PlaySFX(FeedbackType.Jump);
	}

	private void HandleLeavingGround() {
	}

	private void HandleLanding() {
		PlaySFX(FeedbackType.Land);
	}

	private void HandleBadLanding() {
		PlaySFX(FeedbackType.BadLanding);
	}

	private void HandleOutOfControl() {
	}

	private void HandleRegainControl() {
	}
	
	private void HandlePowerStart(PowerBehaviour powerBehaviour) {
		// The loop key is "PowerOrb-" followed by the power type. HandlePowerStop builds the same
		// key, so the clip stopped is the one looked up at start.
		StartLoopSFX(GameController.I.SFXManager.GetCustomSFX("PowerOrb-" + powerBehaviour.powerType));
	}

	private void HandlePowerStop(PowerBehaviour powerBehaviour) {
		StopLoopSFX(GameController.I.SFXManager.GetCustomSFX("PowerOrb-" + powerBehaviour.powerType));
	}

	/// <summary>
	/// Resolves the clip for this actor's character and feedback type, then forwards it with the
	/// given flags to the clip overload.
	/// </summary>
	private void PlaySFX(FeedbackType type, bool playSeparately=false, bool reparent=true) {
		AudioClip sfxClip = GameController.I.SFXManager.GetCharacterSFX(actorMover.cCfg, type);
		PlaySFX(sfxClip, playSeparately, reparent);
	}
}
}
