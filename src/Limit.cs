/*
 * Cancels any spawned attack whose hitbox enters this trigger; actor deaths on limits are handled
 * in CollisionHandler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
public class Limit : MonoBehaviour {
	private void OnTriggerEnter2D(Collider2D other) {
		Hitbox hitbox = other.GetComponent<Hitbox>();
		if (hitbox != null && hitbox.AttackPart.Attack.IsSpawned) {
			hitbox.AttackPart.Attack.Cancel();
		}
	}
}
}
