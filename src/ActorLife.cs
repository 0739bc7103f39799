using UnityEngine;

namespace WeldeMex
{
	/// <summary>
	/// Life of a fighter: damage taken from blows (reduced by blocking, ignored while
	/// invulnerable), knockback, hit and hurt locks, the last attacker as killer, deaths, lives,
	/// respawns and the final death.
	/// </summary>
	public class ActorLife : MonoBehaviour, IHurtable
	{
		ActorMover mover;

		public float CurrentDamage { get; private set; }
		public int CurrentLives { get; private set; }
		public PlayerNumber KillerPlayer { get; private set; }
		public bool IsAlive { get; private set; }
		public bool IsDeadForReal { get; private set; }
		public Vector3 position { get { return transform.position; } }

		GameModeConfig GmConfig { get { return mover.mCfg.gmConfig; } }

		#region STATE
		public void Initialise(ActorMover mover)
		{
			this.mover = mover;
			ResetMatch();
		}

		/// <summary>
		/// A new life: starting damage, alive, and no killer but the fighter itself.
		/// </summary>
		public void ResetState()
		{
			CurrentDamage = GmConfig.startDamage;
			IsAlive = true;
			ResetKiller();
		}

		public void ResetMatch()
		{
			ResetState();
			CurrentLives = GmConfig.startLives;
			IsDeadForReal = false;
		}

		/// <summary>
		/// Landing ends the attacker's claim: a death after it counts as a suicide.
		/// </summary>
		public void ResetKiller()
		{
			KillerPlayer = mover.playerNumber;
		}
		#endregion

		#region BLOWS
		/// <summary>
		/// The attacker's side of a blow: pokes the attack that hit, and a main attack locks the
		/// attacker in time.
		/// </summary>
		public void HandleHit(BlowParams blowParams)
		{
			Attack attack = blowParams.attackPart.Attack;
			attack.PokeWithHit();
			if (!attack.IsMain) return;
			ToggledFloat overrideTime = blowParams.overrideParams != null ? blowParams.overrideParams.hitLockTime : new ToggledFloat();
			LockInTime(overrideTime, mover.aCfg.hitLockedTime, mover.aCfg.hitLockedDamageMultiplier, blowParams.damage);
		}

		/// <summary>
		/// Invulnerable fighters take nothing. Blocking takes off damageReductionPercent of the
		/// damage and pushReductionPercent of the push (1 is all) unless the attack is
		/// unblockable; a blow that is blocked in full does nothing. Otherwise the damage is
		/// added, the attacker becomes the killer, the fighter is locked and staggered, pushed out
		/// of control for impulse * outOfControlImpulseToTime seconds at outOfControlSpeedMagnitude
		/// along the push direction, its main attack is poked, and onHurt is raised.
		/// </summary>
		public void HandleHurt(BlowParams blowParams)
		{
			if (!IsAlive || mover.Invulnerable.On) return;

			ActorConfig aCfg = mover.aCfg;
			float damage = blowParams.damage;
			float impulse = blowParams.impulse;
			if (mover.Blocking.On && !blowParams.attackPart.unblockable)
			{
				damage *= 1f - aCfg.damageReductionPercent;
				impulse *= 1f - aCfg.pushReductionPercent;
				if (damage <= 0f && impulse <= 0f) return;
			}

			blowParams.actualDamageReceived = damage;
			CurrentDamage += damage;
			KillerPlayer = blowParams.attacker.playerNumber;

			ToggledFloat overrideTime = blowParams.overrideParams != null ? blowParams.overrideParams.hurtLockTime : new ToggledFloat();
			LockInTime(overrideTime, aCfg.hurtLockedTime, aCfg.hurtLockedDamageMultiplier, damage);

			// A freeze that is already on (match end, landing) is left to its own timer.
			if (aCfg.hurtStaggerTime.On && !mover.FrozenAllControls) mover.frozenAllControls.SetOnTemporary(aCfg.hurtStaggerTime.Value);

			if (impulse > 0f)
			{
				mover.MoveStateReset();
				mover.ForceVelocity(blowParams.pushDirection * aCfg.outOfControlSpeedMagnitude);
				if (mover.Velocity.y > 0f) mover.SetOnGround(false, true);
				Restart(mover.outofControl, impulse * aCfg.outOfControlImpulseToTime);
			}

			if (mover.AttackHandler.IsPerformingMainAttack) mover.AttackHandler.CurrentMainAttack.PokeWithHurt();
			mover.onHurt.Trigger(blowParams);
		}

		/// <summary>
		/// The lock lasts the override when on, else the config's time when on, plus damage times
		/// the multiplier when on.
		/// </summary>
		void LockInTime(ToggledFloat overrideTime, ToggledFloat lockedTime, ToggledFloat damageMultiplier, float damage)
		{
			float time = 0f;
			if (overrideTime.On) time = overrideTime.Value;
			else if (lockedTime.On) time = lockedTime.Value;
			if (damageMultiplier.On) time += damage * damageMultiplier.Value;
			if (time > 0f) Restart(mover.lockedInTime, time);
		}

		/// <summary>
		/// A new timer replaces the pending one, so an earlier, shorter one cannot end it.
		/// </summary>
		static void Restart(StatusEffect effect, float seconds)
		{
			effect.CancelInvokeMethod(effect.SetOff);
			effect.SetOnTemporary(seconds);
		}
		#endregion

		#region DEATH
		/// <summary>
		/// Crossing a limit: onDeath, a life taken when lives are limited, then out of play. While
		/// lives remain the fighter respawns after respawnTime (timed on the match controller,
		/// since this object is inactive meanwhile); with none left onFinalDeath is raised.
		/// </summary>
		public void HandleDeath()
		{
			if (!IsAlive) return;
			IsAlive = false;
			GameModeConfig gmConfig = GmConfig;
			if (gmConfig.limitedLives) CurrentLives--;

			mover.onDeath.Trigger(mover);
			if (gmConfig.limitedLives && CurrentLives <= 0)
			{
				IsDeadForReal = true;
				mover.onFinalDeath.Trigger(mover);
			}
			else
			{
				MonoSingleton<MatchController>.I.InvokeMethod(mover.Respawn, gmConfig.respawnTime);
			}
			mover.SetOutOfPlay();
		}
		#endregion
	}
}
