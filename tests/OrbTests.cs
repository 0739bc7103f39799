// Power orbs and powers: an orb spawns, breaks under hits and hands its power to the last hitter;
// the power runs its time; the orbs' type and point choice.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WeldeMex;
using Xunit;

namespace Tests
{
	public class OrbTests
	{
		/// <summary>Phone 1 with the pad let go, tapping attack and/or jump within the message.</summary>
		static string Tap(bool attack = false, bool jump = false) =>
			"send 1 {\"element\":\"DpadMove_1\",\"data\":{\"value\":{\"DpadMove_1\":[{\"left\":false,\"right\":false,\"up\":false,\"down\":false,\"touch\":false}],"
			+ "\"ButtonAttack_1\":[" + (attack ? "true,false" : "false") + "],\"ButtonJump_1\":[" + (jump ? "true,false" : "false") + "]}}}";

		static PowerOrb Orb() => Object.FindObjectsOfType<PowerOrb>().SingleOrDefault(o => o.enabled);

		static ActorMover Fighter(int i) => MatchController.I.actorsController.Actors.ElementAt(i);

		[Fact]
		public void OrbSpawnsBreaksUnderHitsAndGivesItsPower()
		{
			var play = new Play().ToMatch(2).Do("wait 14");
			Assert.Null(Orb());
			Random.InitState(3);
			play.Do("wait 1.5");
			PowerOrb orb = Orb();
			ActorMover ann = Fighter(0), bob = Fighter(1);
			// Far from both fighters is likelier, but this seed puts it above Ann (-5, -2.5).
			Assert.Equal(PowerType.Ultimate, orb.powerBehaviourPrefab.powerType);
			Assert.Equal(new Vector3(-4.5f, 1.5f, 0), orb.transform.position);
			Material look = orb.GetComponentInChildren<MeshRenderer>().sharedMaterial;
			Assert.StartsWith("Orb-Ultimate", look.name);
			VfxClip idle = Object.FindObjectsOfType<VfxClip>().Single(v => v.name.StartsWith("Custom-Orb-Ultimate"));
			Assert.Equal(orb.transform.position, idle.transform.position);

			// Ann jumps and spins under it: three hits break it and hand her its power.
			for (int hit = 1; hit <= 3; hit++)
			{
				Assert.False(ann.PowerHandler.HasAnyPowerActive());
				play.Do(Tap(jump: true), "wait 0.1", Tap(attack: true), "wait 1.5");
				Assert.Equal(hit, orb.GetComponent<OrbLife>().HitsReceived);
			}
			Assert.True(ann.PowerHandler.HasPowerActive(PowerType.Ultimate));
			Assert.False(bob.PowerHandler.HasAnyPowerActive());
			Assert.StartsWith("Power-Ultimate", ann.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);
			Assert.True(orb == null);

			// Her next attack is her fighter's ultimate, which ends the power.
			play.Do(Tap(attack: true), "wait 0.1");
			Assert.Equal("Ultimate(Clone)", ann.AttackHandler.CurrentMainAttack.name);
			Assert.False(ann.PowerHandler.HasAnyPowerActive());
			Assert.StartsWith("Fighter", ann.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);

			// The next orb comes timeForNextSpawn later, of another type at another point.
			play.Do("wait 24");
			Assert.Null(Orb());
			Assert.False(idle.gameObject.activeSelf);
			play.Do("wait 2");
			orb = Orb();
			Assert.NotEqual(PowerType.Ultimate, orb.powerBehaviourPrefab.powerType);
			Assert.NotEqual(new Vector3(-4.5f, 1.5f, 0), orb.transform.position);

			// Quitting the match removes it.
			play.Send(1, "change_page", "Home");
			Assert.True(orb == null);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void OrbLifeHandsThePowerToTheLastOfMaxHitsForItsTime()
		{
			var play = new Play("Map_Loc1_1").Do("wait 21");
			PowerOrb orb = Orb();
			OrbLife life = orb.GetComponent<OrbLife>();
			ActorMover ann = Fighter(0), bob = Fighter(1);
			int deaths = 0;
			life.onDeath += () => deaths++;

			for (int hit = 1; hit < life.maxHits; hit++)
				life.HandleHurt(new BlowParams { attacker = ann });
			Assert.Equal(1, life.HitsLeft);
			Assert.True(orb.enabled);
			Assert.False(ann.PowerHandler.HasAnyPowerActive());

			// Bob lands the last hit: the power is his; later hits change nothing.
			life.HandleHurt(new BlowParams { attacker = bob });
			life.HandleHurt(new BlowParams { attacker = ann });
			PowerType type = orb.powerBehaviourPrefab.powerType;
			Assert.True(bob.PowerHandler.HasPowerActive(type));
			Assert.False(ann.PowerHandler.HasAnyPowerActive());
			Assert.Equal(0, life.HitsLeft);
			Assert.Equal(1, deaths);
			Assert.False(orb.enabled);

			// It lasts maxDuration.
			float seconds = orb.powerBehaviourPrefab.maxDuration.Value;
			play.Do("wait " + (seconds - 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.True(bob.PowerHandler.HasPowerActive(type));
			play.Do("wait 0.4");
			Assert.False(bob.PowerHandler.HasAnyPowerActive());

			// A power taken while another runs stops that one: Bob's own config comes back.
			ActorConfig own = bob.aCfg;
			foreach (PowerType next in new[] { PowerType.Speed, PowerType.Shield })
			{
				PowerOrb extra = Object.Instantiate(Resources.Load<PowerOrb>("Prefabs/PowerOrb"));
				extra.SetPrefab(Resources.Load<PowerBehaviour>("Prefabs/PowerBehaviours/" + next + "-PowerBehaviour"));
				extra.Spawn();
				bob.PowerHandler.HandlePickUpPowerOrb(extra);
			}
			play.Do("wait 10.5");
			Assert.Same(own, bob.aCfg);
			Assert.Empty(bob.GetComponentsInChildren<PowerBehaviour>());
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>Takes each orb away as it comes, until n came: their types and points.</summary>
		static List<(PowerType type, Vector3 at)> Spawns(Play play, int n)
		{
			var seen = new List<(PowerType, Vector3)>();
			for (int frames = 0; seen.Count < n && frames < 10 * n; frames++)
			{
				play.Do("wait 0.01");
				PowerOrb orb = Orb();
				if (orb == null) continue;
				seen.Add((orb.powerBehaviourPrefab.powerType, orb.transform.position));
				orb.HandlePickUp();
			}
			return seen;
		}

		[Fact]
		public void SpawnChoiceFollowsTheWeightsAndAvoidsRepeats()
		{
			var play = new Play();
			GameModeConfig mode = Host.Data.Unlock.AllGameModes[0];
			mode.timeForFirstSpawn = mode.timeForNextSpawn = 0;
			var types = Host.Data.Unlock.AllArenas[0].availablePowerTypes;
			types.Clear();
			foreach (var (type, weight) in new[] { (PowerType.Ultimate, 1f), (PowerType.Speed, 1f), (PowerType.Strength, 8f), (PowerType.Shield, 0f) })
				types.Add(new PowerTypeSpawnConfig { powerType = type, weight = weight });
			play.ToMatch(2);
			// Ann 1 from the left point (-4.5, 1.5), Bob 3 from the right one (4.5, 1.5); the top
			// one (0, 4) is 5.7 from Ann.
			ActorMover ann = Fighter(0), bob = Fighter(1);
			ann.enabled = bob.enabled = false;
			ann.transform.position = new Vector3(-4.5f, 0.5f, 0);
			bob.transform.position = new Vector3(4.5f, -1.5f, 0);
			Random.InitState(1);
			var spawns = Spawns(play, 300);
			Assert.Equal(300, spawns.Count);

			var pairs = spawns.Zip(spawns.Skip(1), (a, b) => (a, b)).ToList();
			Assert.DoesNotContain(pairs, p => p.a.type == p.b.type || p.a.at == p.b.at);
			Assert.DoesNotContain(spawns, s => s.type == PowerType.Shield);
			// Weights 1:8 after a light type; squared distances 1:9 after the top point.
			var afterLight = pairs.Where(p => p.a.type != PowerType.Strength).ToList();
			Assert.InRange(afterLight.Count(p => p.b.type == PowerType.Strength) / (float)afterLight.Count, 0.82f, 0.96f);
			var afterTop = pairs.Where(p => p.a.at.y == 4).ToList();
			Assert.InRange(afterTop.Count(p => p.b.at.x > 0) / (float)afterTop.Count, 0.82f, 0.97f);

			// With one type left it comes every time; with both fighters on the other points the
			// left point may come twice in a row.
			types.RemoveAll(t => t.powerType != PowerType.Speed);
			ann.transform.position = new Vector3(0, 4, 0);
			bob.transform.position = new Vector3(4.5f, 1.5f, 0);
			spawns = Spawns(play, 30);
			Assert.Equal(30, spawns.Count);
			Assert.All(spawns, s => Assert.Equal(PowerType.Speed, s.type));
			Assert.Contains(spawns.Zip(spawns.Skip(1), (a, b) => (a, b)), p => p.a.at == p.b.at);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
