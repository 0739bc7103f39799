// The fighter's life and attacks. Damage and push through blocking and invulnerability,
// lives and the final death, and the attack slot for a trigger.
using UnityEngine;
using WeldeMex;
using Xunit;
using static Tests.MatchTests;

namespace Tests
{
	public class FighterRuleTests
	{
		[Fact]
		public void BlowsAreReducedByBlockingAndIgnoredWhileInvulnerable()
		{
			Arena();
			ActorMover b = Fighter(2);
			ActorLife life = b.Life;
			float received = -1;
			b.onHurt += bp => received = bp.actualDamageReceived;
			AttackPart part = Fighter(1).GetComponentInChildren<AttackPart>(true);
			var blow = new BlowParams { damage = 10, impulse = 2, pushDirection = Vector2.right, attacker = Fighter(1), attackPart = part };
			b.Invulnerable.On = true;
			life.HandleHurt(blow);
			b.Invulnerable.On = false;
			// Blocking takes off all damage and push by default: nothing happens.
			b.Blocking.On = true;
			life.HandleHurt(blow);
			Assert.Equal((0f, -1f, PlayerNumber.Two), (life.CurrentDamage, received, life.KillerPlayer));
			b.aCfg.damageReductionPercent = 0.5f;
			life.HandleHurt(blow);
			Assert.Equal((5f, 5f, PlayerNumber.One, false), (life.CurrentDamage, received, life.KillerPlayer, b.IsOutOfControl));
			// An unblockable part gets through in full, and pushes.
			part.unblockable = true;
			life.HandleHurt(blow);
			Assert.Equal((15f, 10f, true, true), (life.CurrentDamage, received, b.IsOutOfControl, b.lockedInTime.On));
			Assert.Equal(Vector2.right * b.aCfg.outOfControlSpeedMagnitude, b.Velocity);
		}

		[Fact]
		public void DeathsTakeLivesUntilTheFinalOne()
		{
			Play p = Arena();
			ActorMover b = Fighter(2);
			ActorLife life = b.Life;
			int finals = 0;
			b.onFinalDeath += a => finals++;
			// Unlimited lives: a second limit contact while dead counts for nothing, and the
			// fighter comes back after respawnTime, invulnerable for a while.
			life.HandleDeath();
			life.HandleDeath();
			Assert.False(life.IsAlive || b.gameObject.activeSelf);
			p.Do("wait 1.1");
			Assert.True(life.IsAlive && b.gameObject.activeSelf && b.Invulnerable.On);
			// Made invulnerable outright meanwhile, it stays so past that while.
			b.Invulnerable.SetOn();
			p.Do("wait 1.5");
			Assert.True(b.Invulnerable.On);
			Assert.Equal(-1, MatchController.I.scoresController.GetPlayerScore(PlayerNumber.Two));
			Mode(3);
			life.ResetMatch();
			for (int lives = 2; lives >= 0; lives--)
			{
				life.HandleDeath();
				p.Do("wait 1.1");
				Assert.Equal((lives, lives > 0), (life.CurrentLives, b.gameObject.activeSelf));
			}
			Assert.Equal((true, 1), (life.IsDeadForReal, finals));
		}

		[Fact]
		public void AttacksAreFoundByTriggerAndPerformedAsTheMainOne()
		{
			Play p = Arena();
			ActorAttackHandler h = Fighter(1).AttackHandler;
			string Slot(Direction d, bool charged = false, bool air = false) => h.GetAttackSlot(d, charged, air).attack?.name;
			Assert.Equal(new[] { "Jab(Clone)", "Uppercut(Clone)", "Smash(Clone)", "AirSpin(Clone)", "AirSmash(Clone)", null },
				new[] { Slot(Direction.Still), Slot(Direction.Up), Slot(Direction.Still, true), Slot(Direction.Still, air: true), Slot(Direction.Still, true, true), Slot(Direction.Up, air: true) });
			Assert.False(h.PerformAttackAtSlot(Direction.Up, false, true, 0));
			Assert.True(h.PerformAttackAtSlot(Direction.Up, false, false, 0));
			// It becomes the main attack after the input lag, replacing the one running.
			Assert.False(h.IsPerformingMainAttack);
			p.Do("wait 0.1");
			Attack uppercut = h.CurrentMainAttack;
			h.PerformAttackAtSlot(Direction.Still, false, false, 0);
			p.Do("wait 0.1");
			Assert.Equal(("Uppercut(Clone)", false, "Jab(Clone)"), (uppercut.name, uppercut.IsPerforming, h.CurrentMainAttack.name));
		}
	}
}
