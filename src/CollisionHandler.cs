/*
 * Handles 2D trigger entries for a hurtable. Touching a Limit kills it. Touching another actor's
 * hitbox builds BlowParams with a computed push, which go to the attacker's Life first and then to
 * this hurtable. A Space-key test blow can be enabled for debugging.
 */
using UnityEngine;
using System.Linq;

namespace WeldeMex {
public class CollisionHandler : MonoBehaviour {
	IHurtable myHurtable;
	ActorMover myActor;

	[Header("Test")]
	public bool enableTestBlow;
	public Vector2 testBlowDirection;
	public int testBlowDamage;
	public int testBlowImpulse;

	private void Awake() {
		// Both are looked up from this object upward. myActor can be null for hurtables that are
		// not actors, hence the null check in the team test.
		myHurtable = GetComponentInParent<IHurtable>();
		myActor = GetComponentInParent<ActorMover>();
	}

	private void Update() {
		if (enableTestBlow && Input.GetKeyDown(KeyCode.Space)) {
			UnityEngine.Debug.ClearDeveloperConsole();
			// The test blow sets only damage, direction and impulse; attacker and attackPart keep
			// their defaults.
			BlowParams blowParams = new BlowParams {
				damage = testBlowDamage,
				pushDirection = testBlowDirection,
				impulse = this.testBlowImpulse
			};
			myHurtable.HandleHurt(blowParams);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		// Die by hitting a limit
		Limit limit = other.GetComponent<Limit>();
		// No return follows a limit hit, so the same collider is still checked for a hitbox.
		if (limit != null) {
			myHurtable.HandleDeath();
		}

		// Take a hit from an attack
		Hitbox hitbox = other.GetComponent<Hitbox>();
		if (hitbox != null) {
			ActorMover otherActor = hitbox.AttackPart.Actor;
			if (otherActor == myActor) {
				return;
			}

			// Ignore teammates attacks unless friendlyFire is turned on
			if (GameController.I.MatchConfig.gmConfig.teamsEnabled && myActor != null && otherActor.teamNumber == myActor.teamNumber && !GameController.I.MatchConfig.gmConfig.friendlyFireEnabled) {
				return;
			}

			// The check runs before AddHit records this hurtable, so a later entry of the same
			// hitbox is filtered.
			if (hitbox.AttackPart.AlreadyHit(myHurtable)) {
				return;
			}
			
			hitbox.AddHit(myHurtable);

			BlowParams blowParams = BuildBlowParams(hitbox, hitbox.AttackPart, otherActor, myHurtable);
			// The attacker's Life receives the blow before the defender's hurt handling runs.
			otherActor.Life.HandleHit(blowParams);
			myHurtable.HandleHurt(blowParams);
		}
	}

	private BlowParams BuildBlowParams(Hitbox hitbox, AttackPart attackPart, ActorMover attackingActor, IHurtable defendingHurtable) {
		return new BlowParams {
			damage = hitbox.Damage,
			impulse = ComputePushImpulse(hitbox, attackingActor, defendingHurtable),
			pushDirection = ComputePushDirection(attackingActor, defendingHurtable, hitbox),
			overrideParams = attackPart.overrideParams,
			attacker = attackingActor,
			attackPart = attackPart
		};
	}

	private Vector2 ComputePushDirection(ActorMover attackingActor, IHurtable defendingHurtable, Hitbox hitbox) {
		Vector2 pushDirection = Vector2.zero;
		// Fixed takes the hitbox direction mirrored to the attacker's facing. Radial pushes
		// outward from the hitbox centre. Any other type leaves a zero vector.
		switch (hitbox.pushDirectionType) {
			case Hitbox.PushDirectionType.Fixed: {
				pushDirection = attackingActor.MatchFacing(hitbox.direction).normalized;
				break;
			}
			case Hitbox.PushDirectionType.Radial: {
				pushDirection = (defendingHurtable.position - hitbox.transform.position).normalized;
				break;
			}
		}

		return pushDirection;
	}

	private float ComputePushImpulse(Hitbox hitbox, ActorMover attackingActor, IHurtable defendingHurtable) {
		// E.g. Push 10, factor 0.5 and 50 current damage give 10 × 0.5 × 1.5 = 7.5. Damaged
		// targets are pushed further.
		float computedImpulse = hitbox.Push * (attackingActor.aCfg.damageToPushFactor * (1f + defendingHurtable.CurrentDamage / 100f));
		
		if (hitbox.minPushImpulse.On) {
			computedImpulse = Mathf.Max(computedImpulse, hitbox.minPushImpulse.Value);
		}
		// The maximum is applied last, so if both limits are on and the minimum exceeds the
		// maximum, the maximum wins.
		if (hitbox.maxPushImpulse.On) {
			computedImpulse = Mathf.Min(computedImpulse, hitbox.maxPushImpulse.Value);
		}
		
		return computedImpulse;
	}
}
}
