/*
 * Carries platform flags and an optional horizontal sine motion that moves the platform and the
 * actors in currentMovers by the same offset every physics step. Awake puts it on the "Platform"
 * layer and logs an error for rotation beyond 45 degrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex {
public class Platform : MonoBehaviour {
	public bool isWall;
	public bool isWalkable;
	public bool isPassable = true;
	public bool isWallLatchable = true;
	public float moveSpeed = 1f;
	public float sineMovementX;
	public HashSet<ActorMover> currentMovers = new HashSet<ActorMover>();
	
	/// <summary>
	/// A per-step displacement, amplitude × cos(time × speed) × step. Summed over steps, the
	/// position follows a sine of half-width sineMovementX / moveSpeed, e.g. 2 / 1 swings ±2 units.
	/// </summary>
	public Vector2 CurrentMovement => new Vector2(sineMovementX*Mathf.Cos(Time.fixedTime*moveSpeed), 0) * Time.fixedDeltaTime;

	private void Awake() {
		gameObject.layer = LayerMask.NameToLayer("Platform");
		if (Mathf.Abs(Mathf.DeltaAngle(0f, transform.localEulerAngles.z)) > 45) {
			Debug.LogError("Platform "+name+" has more than 45 angles of rotation, it will cause issues!");
		}
	}

	void FixedUpdate() {
		if (Math.Abs(sineMovementX) > 0f) {
			transform.position += (Vector3)CurrentMovement;
			// Actors on the platform get the same offset, so they ride along instead of sliding
			// off.
			foreach (ActorMover actor in currentMovers) {
				actor.OffsetPosition(CurrentMovement);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		Hitbox hitbox = other.GetComponent<Hitbox>();
		if (hitbox != null && hitbox.AttackPart.Attack.IsSpawned && hitbox.AttackPart.skippedByProjectilePlatformHit) {
			hitbox.AttackPart.Attack.PokeWithProjectilePlatformHit();
		}
	}

	public bool CanBounceOn(ActorMover.PlatformHit hit) {
		// Walls always allow a bounce. Passable platforms allow one only when the upward-facing
		// edge is hit.
		if (isWall) {
			return true;
		}
		if (isPassable && hit.hitEdgeDirection == Direction.Up) {
			return true;
		}
		return false;
	}
	
	public bool IsRotated() {
		// eulerAngles.z lies in [0, 360), so any nonzero rotation counts, including small negative
		// tilts read as values near 360.
		return Math.Abs(transform.eulerAngles.z) > 0f;
	}
}
}
