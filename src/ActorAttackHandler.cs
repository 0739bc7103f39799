using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
	/// <summary>
	/// Holds the fighter's attacks (one instance of each of its config's availableAttacks), finds
	/// the one for a trigger, performs the main attack and custom (spawned) ones, and raises the
	/// start, part start and end of every attack it performs.
	/// </summary>
	public class ActorAttackHandler : MonoBehaviour
	{
		public Action<Attack> onAttackStart;
		public Action<AttackPart> onAttackPartStart;
		public Action<Attack> onAttackEnd;

		ActorMover mover;
		List<Attack> attacks = new List<Attack>();
		List<Attack> customAttacks = new List<Attack>();
		Attack currentMainAttack;

		public Attack CurrentMainAttack { get { return currentMainAttack; } }

		public bool IsPerformingMainAttack { get { return currentMainAttack != null && currentMainAttack.IsPerforming; } }

		#region SETUP
		public void Initialise(ActorMover mover, ActorConfig aCfg)
		{
			this.mover = mover;
			foreach (Attack attackPrefab in aCfg.availableAttacks)
			{
				Attack attack = CreateAttack(attackPrefab);
				attack.IsMain = true;
				attacks.Add(attack);
			}
		}

		/// <summary>
		/// The instance is placed under this handler, so it follows the fighter and its facing.
		/// </summary>
		Attack CreateAttack(Attack attackPrefab)
		{
			Attack attack = Instantiate(attackPrefab);
			attack.transform.SetParent(transform, false);
			attack.transform.localPosition = Vector3.zero;
			attack.Initialise(mover);
			attack.onStart += a => onAttackStart.Trigger(a);
			attack.onPartStart += part => onAttackPartStart.Trigger(part);
			attack.onEnd += HandleAttackEnd;
			return attack;
		}

		/// <summary>
		/// Cancels the main attack and every custom attack still running (so the fighter's
		/// freezes, blocking and gravity are released and spawned ones are destroyed; each leaves
		/// the list as it ends), then returns the own attacks to idle.
		/// </summary>
		public void ResetState()
		{
			CancelCurrentMainAttack();
			foreach (Attack attack in customAttacks.ToArray())
			{
				attack.Cancel();
			}

			foreach (Attack attack in attacks)
			{
				attack.ResetState();
			}
		}
		#endregion

		#region EVENTS
		void HandleAttackEnd(Attack attack)
		{
			if (attack == currentMainAttack) currentMainAttack = null;
			customAttacks.Remove(attack);
			onAttackEnd.Trigger(attack);
		}
		#endregion

		#region PERFORM
		/// <summary>
		/// The slot of the attack whose trigger matches exactly; its attack is null when the
		/// fighter has none for that trigger.
		/// </summary>
		public AttackSlot GetAttackSlot(Direction direction, bool charged, bool inAir)
		{
			AttackTrigger trigger = new AttackTrigger { direction = direction, charged = charged, inAir = inAir };
			return new AttackSlot { trigger = trigger, attack = attacks.Find(a => a.trigger.Equals(trigger)) };
		}

		public bool PerformAttackAtSlot(Direction direction, bool charged, bool inAir, float chargeRatio)
		{
			return PerformAttackAtSlot(GetAttackSlot(direction, charged, inAir), chargeRatio);
		}

		/// <summary>
		/// False when the slot is empty. Otherwise the attack becomes the main one after the
		/// fighter's attacksInputLagMS (at once when that is off), replacing any main attack
		/// still running.
		/// </summary>
		public bool PerformAttackAtSlot(AttackSlot slot, float chargeRatio)
		{
			if (slot.attack == null) return false;
			Attack attack = slot.attack;
			this.Delay(mover.aCfg.attacksInputLagMS, () => PerformMain(attack));
			return true;
		}

		/// <summary>
		/// Performs a new instance of the prefab. A spawned one is destroyed when it ends; a main
		/// one replaces the current main attack and drives the fighter's state.
		/// </summary>
		public Attack PerformCustomAttack(Attack attackPrefab, bool spawned = true, bool main = false)
		{
			Attack attack = CreateAttack(attackPrefab);
			attack.IsSpawned = spawned;
			attack.IsMain = main;
			customAttacks.Add(attack);
			if (main) PerformMain(attack);
			else attack.Perform(new AttackParams());
			return attack;
		}

		void PerformMain(Attack attack)
		{
			CancelCurrentMainAttack();
			currentMainAttack = attack;
			attack.Perform(new AttackParams());
		}

		public void CancelCurrentMainAttack()
		{
			if (IsPerformingMainAttack) currentMainAttack.Cancel();
			currentMainAttack = null;
		}
		#endregion

		#region POKES
		public void PokeWithKey()
		{
			if (IsPerformingMainAttack) currentMainAttack.PokeWithKey();
		}

		public void PokeWithLanding()
		{
			if (IsPerformingMainAttack) currentMainAttack.PokeWithLanding();
		}
		#endregion
	}
}
