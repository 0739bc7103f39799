// The game's data and the assets it loads from Resources, as the project's asset files would
// hold them, in their plainest working form. Art is blank: no sprites; blank animation clips,
// sounds and effects and plain materials under each name the game asks for.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WeldeMex;
using static Host.Build;

namespace Host
{
	public static class Data
	{
		public static UnlockData Unlock;
		public static AudioClip MenuMusic;
		public static UICharIcon CharIcon;
		public static MatchController Match;
		static readonly Color[] playerColors = { Color.red, Color.blue, Color.green, Color.yellow, Color.magenta, Color.cyan, new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f) };

		/// <summary>Builds the data and registers the Resources assets. Engine.Reset destroys them,
		/// so this runs on every boot.</summary>
		public static void Register()
		{
			Resources.Register("Localization/en", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "en.txt"))));
			Resources.Register("Configs/AI/AIConfig", So<AIConfig>("AIConfig", a => { a.jumps = true; a.attacks = true; }));
			// The sounds and effects the game looks up by name (the per-attack and per-power ones are
			// registered with their attack and power).
			MenuMusic = Sound(null, "Menu");
			foreach (string name in new[] { "UI-Confirm", "UI-BackExit", "UI-Generic", "Flow-Countdown", "Flow-Start", "Flow-GameOver",
				"PowerOrb-Spawn", "PowerOrb-Hurt-0", "PowerOrb-Hurt-1", "PowerOrb-Hurt-2", "PowerOrb-Broken" })
				Sound("Custom", name);
			foreach (string name in new[] { "KO", "Block", "Charge", "Jump", "Land", "BadLanding", "Punch" })
				Sound("Dummy", name);
			foreach (string name in new[] { "Respawn", "KO", "WallLatch", "Jump", "Land", "BadLanding", "OutOfControl", "Bounce" })
				Effect("Dummy", name);
			foreach (AttackStrength strength in Enum.GetValues<AttackStrength>())
			{
				Sound("Standard", strength + "-Hurt");
				Effect("Dummy", strength + "-Hurt");
			}
			Effect("Custom", "PowerOrb-Spawn");
			Effect("Custom", "PowerOrb-Broken");

			Direction still = Direction.Still, up = Direction.Up, down = Direction.Down, fwd = Direction.Right;
			Attack[] moves =
			{
				Atk("Jab", still, false, false, 0.25f, 6, 12, 0.8f, 1f, 1f, 0.6f, 1, 0.3f),
				Atk("Uppercut", up, false, false, 0.3f, 8, 16, 0.4f, 1.9f, 1f, 1f, 0.2f, 1, p => p.addedVelocity = new Vector2(0, 5)),
				Atk("Kick", fwd, false, false, 0.3f, 8, 18, 0.9f, 0.7f, 1.2f, 0.6f, 1, 0.4f, p => p.addedVelocity = new Vector2(5, 0)),
				Atk("Sweep", down, false, false, 0.3f, 7, 14, 0.8f, 0.2f, 1.4f, 0.4f, 1, 0.6f, p => p.blocking = true),
				Atk("Smash", still, false, true, 0.4f, 16, 32, 1f, 1f, 1.4f, 1f, 1, 0.5f),
				Atk("AirSpin", still, true, false, 0.3f, 7, 14, 0f, 0.9f, 2f, 2f, 0, 0),
				Atk("AirSpike", down, true, false, 0.3f, 9, 18, 0.3f, -0.2f, 1f, 0.8f, 0.2f, -1, p => p.addedVelocity = new Vector2(0, -6)),
				Atk("AirSmash", still, true, true, 0.4f, 14, 28, 0.9f, 0.9f, 1.4f, 1.2f, 1, 0.3f),
			};
			Attack ultimate = Atk("Ultimate", still, false, false, 0.6f, 25, 45, 0f, 0.9f, 4f, 4f, 0, 0);
			Attack shockwave = Atk("Shockwave", still, false, false, 1.5f, 10, 20, 0.8f, 0.6f, 1f, 0.8f, 1, 0.3f, p =>
			{
				p.followActor = false;
				p.projectileVelocity = new Vector2(10, 0);
			});

			var orbs = new List<PowerOrbConfig>();
			foreach (PowerType type in new[] { PowerType.Ultimate, PowerType.Speed, PowerType.Strength, PowerType.Shield })
				orbs.Add(So<PowerOrbConfig>("Orb-" + type, o => o.powerType = type));
			Power<UltimatePowerBehaviour>(orbs[0], 8, null);
			Power<ActorConfigPowerBehaviour>(orbs[1], 10, b => b.modifiedActorConfig = Actor("Speedy", 9, 16, 14, moves));
			Power<SpawnAttackPowerBehaviour>(orbs[2], 1.5f, b => b.attackPrefab = shockwave);
			Power<ActorConfigPowerBehaviour>(orbs[3], 10, b => b.modifiedActorConfig = Actor("Sturdy", 5, 14, 7, moves));

			var arenas = new List<ArenaConfig>
			{
				Arena(LocationType.Loc1, "Temple Yard", a => { }, orbs[0], orbs[1], orbs[2]),
				Arena(LocationType.Loc2, "Harbor Docks", a => a.unlockedInBase = false, orbs[1], orbs[3]),
				Arena(LocationType.Loc3, "Crater", a => a.lockedInBuild = true, orbs[0], orbs[2], orbs[3]),
			};
			ArenaPrefab(arenas[0], ("Ground", 0, -3, 16, 1, 'G'), ("LedgeL", -4.5f, 0, 4, 0.3f, 'L'), ("LedgeR", 4.5f, 0, 4, 0.3f, 'L'), ("LedgeTop", 0, 2.5f, 3, 0.3f, 'L'));
			ArenaPrefab(arenas[1], ("Ground", 0, -3, 18, 1, 'G'), ("Raft", 0, 0, 4, 0.3f, 'M'), ("LedgeL", -6, 1.5f, 3, 0.3f, 'L'), ("LedgeR", 6, 1.5f, 3, 0.3f, 'L'));
			// The ground runs under the walls, so a fighter against a wall does not stand on a corner.
			ArenaPrefab(arenas[2], ("Ground", 0, -3, 16, 1, 'G'), ("WallL", -7.5f, -0.5f, 1, 4, 'W'), ("WallR", 7.5f, -0.5f, 1, 4, 'W'), ("Ledge", 0, 0.5f, 4, 0.3f, 'L'));

			Unlock = So<UnlockData>("UnlockData", u =>
			{
				u.debugFakePremiumEnabled = false;
				// Each fighter can be taken by one player only, so all eight players need eight free ones.
				u.AllCharacters = new List<CharacterConfig>();
				foreach (var (name, speed, jump, free) in new[] { ("Ember", 6f, 14f, true), ("Frost", 5f, 15f, true), ("Volt", 7.5f, 13.5f, false),
					("Gale", 6.5f, 14f, true), ("Rook", 4.5f, 13.5f, true), ("Moss", 5.5f, 15f, true), ("Jade", 7f, 14f, true), ("Flint", 5f, 14.5f, true), ("Nova", 6f, 15.5f, true) })
					u.AllCharacters.Add(Character(name, Actor(name, speed, jump, 14, moves), ultimate, free));
				u.AllArenas = arenas;
				u.AllOrbs = orbs;
				u.AllGameModes = new List<GameModeConfig>
				{
					Mode("Score", GameModeConfig.TerminationType.Score, m => m.scoreTarget = 5),
					Mode("Teams", GameModeConfig.TerminationType.Score, m => { m.scoreTarget = 8; m.teamsEnabled = true; }),
					Mode("Time", GameModeConfig.TerminationType.Time, m => { m.timeLimit = 120; m.showTime = true; }),
					Mode("Lives", GameModeConfig.TerminationType.Lives, m => { m.limitedLives = true; m.startLives = 3; m.showLives = true; m.showScore = false; }),
				};
			});

			// The match controller, loaded by name where a scene holds none (each arena scene holds a copy).
			GameObject match = Prefab("MatchController");
			Match = match.Add<MatchController>();
			Go("Actors", match.transform).Add<ActorsController>(a => a.actorToSpawn = Fighter());
			Go("Orbs", match.transform).Add<OrbsController>(o => o.orbPrefab = Orb());
			Go("SpawnPoints", match.transform).Add<SpawnPointsController>();
			Go("Scores", match.transform).Add<ScoresController>();
			Resources.Register("MatchController", match);

			// The character icon the panels copy: a prefab of its own, so only the copies show.
			GameObject icon = Go("CharIcon", ui: true, active: false);
			CharIcon = icon.Add<UICharIcon>(i =>
			{
				i.charIconUI = Img("Icon", i);
				i.borderUI = Img("Border", i);
				i.charColoredUI = Colored("Art", i);
			});
			Resources.Register("Prefabs/UI/CharIcon", icon);
		}

		/// <summary>The match settings a scene's MatchConfigManager holds: the menu's starts empty
		/// and goes back to the menu at the end; an arena scene's has two keyboard players for a
		/// start straight from that scene, and restarts its match.</summary>
		public static MatchConfig Config(ArenaConfig arena, bool debugPlayers)
		{
			var config = new MatchConfig
			{
				gmConfig = Unlock.AllGameModes[0],
				arenaConfig = arena,
				debugPlayerConfigs = new List<PlayerConfig>(),
				teamConfigs = new List<TeamConfig> { new TeamConfig { teamName = "Red" }, new TeamConfig { teamName = "Blue" } },
				autoRestartMatch = debugPlayers,
			};
			if (debugPlayers)
				for (int i = 0; i < 2; i++)
					config.debugPlayerConfigs.Add(new PlayerConfig { teamNumber = (TeamNumber)(i + 1), chosenCharacter = Unlock.AllCharacters[i] });
			return config;
		}

		public static void Colors(PlayersManager players)
		{
			Set(players, "playerColors", new List<Color>(playerColors));
			Set(players, "disconnectedColor", Color.gray);
			Set(players, "teamColors", new List<Color> { Color.red, Color.blue });
		}

		#region Assets
		static T So<T>(string name, Action<T> init) where T : ScriptableObject
		{
			T so = ScriptableObject.CreateInstance<T>();
			so.name = name;
			init(so);
			return so;
		}

		static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

		/// <summary>A blank one-second sound, registered as "group/group-name" when a group is given.</summary>
		static AudioClip Sound(string group, string name)
		{
			AudioClip clip = AudioClip.Create(group == null ? name : group + "-" + name, 44100, 1, 44100, false);
			if (group != null) Resources.Register(group + "/" + clip.name, clip);
			return clip;
		}

		/// <summary>A blank effect (a clip with its particles), registered as "group/group-name".</summary>
		static void Effect(string group, string name)
		{
			GameObject vfx = Prefab(group + "-" + name);
			vfx.Add<VfxClip>();
			Go("Particles", vfx.transform).Add<ParticleSystem>();
			Resources.Register(group + "/" + vfx.name, vfx);
		}

		/// <summary>A blank animation clip (no curves) of half a second.</summary>
		public static AnimationClip Clip(string name) => new AnimationClip { name = name, length = 0.5f };

		static ActorConfig Actor(string name, float speed, float jump, float knock, Attack[] attacks) => So<ActorConfig>(name, a =>
		{
			a.maxGroundSpeedX = speed;
			a.groundAccelX = 40;
			a.airAccelX = 25;
			a.maxLateralSpeedAir = speed;
			a.airDrag = 0.2f;
			a.airAccelYDown = 10;
			a.gravityForce = 30;
			a.maxFallingSpeed = 14;
			a.maxRisingSpeed = 16;
			a.baseJumps = new[] { Jump(jump, 0), Jump(jump * 0.85f, 0) };
			a.wallJump = Jump(jump, 0.6f);
			a.jumpBreaksFalling = true;
			a.chargeThreshold = 0.3f;
			a.outOfControlSpeedMagnitude = knock;
			a.outOfControlDrag = 0.05f;
			a.lockedTimeScale = a.lockedAnimationTimeScale = 0.1f;
			a.groundHurtAnimation = Clip("Hurt-Ground");
			a.aerialHurtAnimation = Clip("Hurt-Air");
			a.availableAttacks = attacks;
		});

		/// <summary>A jump upwards, leaning x forward (a wall latch turns the fighter away from the wall).</summary>
		static ActorConfig.JumpParameters Jump(float impulse, float x) =>
			new ActorConfig.JumpParameters { impulse = impulse, direction = new Vector2(x, 1), directionalControl = true };

		static CharacterConfig Character(string name, ActorConfig actor, Attack ultimate, bool free) => So<CharacterConfig>(name, c =>
		{
			c.characterName = name;
			c.codeName = name.ToLowerInvariant();
			c.actorConfig = actor;
			c.ultimateAttack = ultimate;
			c.unlockedInBase = free;
			c.animMappingList = new AnimationMappingList();
			c.damageTypeMapping = new DamageTypeMappingList();
			// The look of a fighter just respawned, for its invulnerable time.
			Resources.Register("Characters/" + c.codeName + "/" + c.codeName + "-invulnerable", Mat(name + "-invulnerable"));
		});

		static GameModeConfig Mode(string code, GameModeConfig.TerminationType end, Action<GameModeConfig> init) => So<GameModeConfig>(code, m =>
		{
			m.codeName = code;
			m.terminationConditions = new[] { new GameModeConfig.TerminationCondition { condition = end } };
			m.showCountdown = m.showScore = m.showKillers = true;
			// The countdown's go shows for the last second before the start.
			m.countdownAppearTime = 1;
			init(m);
		});

		static ArenaConfig Arena(LocationType location, string prettyName, Action<ArenaConfig> init, params PowerOrbConfig[] orbs) => So<ArenaConfig>(prettyName, a =>
		{
			a.locationType = location;
			a.arenaIndex = 1;
			a.prettyName = prettyName;
			a.arenaMusic = Sound(null, "Arena-" + location);
			a.availablePowerTypes = new List<PowerTypeSpawnConfig>();
			foreach (PowerOrbConfig orb in orbs) a.availablePowerTypes.Add(new PowerTypeSpawnConfig { powerType = orb.powerType });
			init(a);
		});
		#endregion

		#region Prefabs
		/// <summary>An attack: one part whose hitbox sits at (x, y) in front of the fighter and
		/// pushes along (dx, dy), or away from its centre when that is zero.</summary>
		static Attack Atk(string name, Direction dir, bool air, bool charged, float duration, int damage, int push,
			float x, float y, float w, float h, float dx, float dy, Action<AttackPart> part = null)
		{
			GameObject root = Prefab(name);
			Attack attack = root.Add<Attack>(a =>
			{
				a.trigger = new AttackTrigger { direction = dir, inAir = air, charged = charged };
				// A charged attack shows its charge (the fighter's pose and tint) while held.
				if (charged) a.chargingAnimation = Clip(name + "-Charge");
			});
			AttackPart p = Go(name + "-1", root.transform).Add<AttackPart>(ap =>
			{
				ap.duration = duration;
				ap.animationClip = Clip(name);
				ap.strength = damage >= 14 ? AttackStrength.Strong : damage >= 8 ? AttackStrength.Medium : AttackStrength.Weak;
				part?.Invoke(ap);
			});
			GameObject hitbox = Go("Hitbox", p.transform, x: x, y: y);
			hitbox.Add<Hitbox>(hb =>
			{
				hb.damage = damage;
				hb.pushEqualsDamage = false;
				hb.pushFactor = push;
				hb.direction = new Vector2(dx, dy);
				hb.pushDirectionType = dx == 0 && dy == 0 ? Hitbox.PushDirectionType.Radial : Hitbox.PushDirectionType.Fixed;
			});
			hitbox.Add<BoxCollider2D>(c => { c.size = new Vector2(w, h); c.isTrigger = true; });
			hitbox.Add<MeshRenderer>();
			Resources.Register("Prefabs/Attacks/" + name, root);
			Effect("Dummy", p.name);
			return attack;
		}

		/// <summary>The fighter: mover, life, animator and colorer on the root (ActorsController asks
		/// the root for the colorer), the body that turns with its facing (model, trail, collision
		/// corners, attacks), and the hurtbox.</summary>
		static ActorMover Fighter()
		{
			GameObject root = Prefab("Fighter");
			ActorMover mover = root.Add<ActorMover>();
			root.Add<ActorPowerHandler>();
			root.Add<ActorLife>();
			GameObject body = Go("Body", root.transform);
			GameObject model = Go("Model", body.transform);
			model.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController { name = "Fighter" });
			model.Add<SkinnedMeshRenderer>(r => r.material = Mat("Fighter"));
			Go("Trail", body.transform).Add<TrailRenderer>();
			mover.facingBody = body;
			mover.feetTrForward = Go("FeetForward", body.transform, x: 0.4f).transform;
			mover.feetTrBack = Go("FeetBack", body.transform, x: -0.4f).transform;
			mover.headTrForward = Go("HeadForward", body.transform, x: 0.4f, y: 1.8f).transform;
			mover.headTrBack = Go("HeadBack", body.transform, x: -0.4f, y: 1.8f).transform;
			ActorAttackHandler attacks = Go("Attacks", body.transform).Add<ActorAttackHandler>();
			root.Add<ActorAnimator>(a =>
			{
				a.actorMover = mover;
				a.attackHandler = attacks;
				a.dummyClip1 = Clip("Custom1");
				a.dummyClip2 = Clip("Custom2");
			});
			root.Add<ActorColorer>(c =>
			{
				c.tintOutOfControl = new TintColor { On = true };
				c.tintOutOfJumps = new TintColor { On = true, color = Color.gray, applyToActor = 0.3f };
				c.tintCharging = new TintColor { On = true, color = Color.yellow };
				c.tintBlocking = new TintColor { On = true, color = Color.cyan };
			});
			root.Add<ActorSFXHandler>(s => { s.actorMover = mover; s.attackHandler = attacks; });
			root.Add<ActorVFXHandler>(v => { v.actorMover = mover; v.attackHandler = attacks; });
			GameObject hurtbox = Go("Hurtbox", root.transform);
			hurtbox.Add<CollisionHandler>();
			hurtbox.Add<BoxCollider2D>(c => { c.size = new Vector2(0.8f, 1.8f); c.offset = new Vector2(0, 0.9f); c.isTrigger = true; });
			hurtbox.Add<MeshRenderer>();
			mover.debugMeshRenderer = Go("DebugMesh", root.transform).Add<MeshRenderer>();
			Go("Shadow", root.transform).Add<BlobShadow>();
			Resources.Register("Prefabs/Fighter", root);
			return mover;
		}

		static PowerOrb Orb()
		{
			GameObject root = Prefab("PowerOrb");
			PowerOrb orb = root.Add<PowerOrb>();
			root.Add<OrbLife>();
			root.Add<OrbVFXHandler>();
			GameObject visual = Go("Visual", root.transform);
			visual.Add<MeshRenderer>();
			visual.Add<OrbVisuals>();
			Go("Sounds", root.transform).Add<OrbSFXHandler>();
			GameObject hurtbox = Go("Hurtbox", root.transform);
			hurtbox.Add<CollisionHandler>();
			hurtbox.Add<BoxCollider2D>(c => { c.size = new Vector2(1, 1); c.isTrigger = true; });
			Resources.Register("Prefabs/PowerOrb", root);
			return orb;
		}

		/// <summary>The power an orb gives, with its orb material, the orb's idle effect
		/// ("Orb-&lt;type&gt;", a custom effect the orb needs to loop), and the fighter's look, sound
		/// and effect while it lasts.</summary>
		static void Power<T>(PowerOrbConfig orb, float seconds, Action<T> init) where T : PowerBehaviour
		{
			string type = orb.powerType.ToString();
			GameObject root = Prefab(type + "-PowerBehaviour");
			root.Add<T>(p =>
			{
				p.powerType = orb.powerType;
				p.material = Mat("Orb-" + type);
				p.vfx = "Orb-" + type;
				p.maxDuration = seconds;
				init?.Invoke(p);
			});
			Resources.Register("Prefabs/PowerBehaviours/" + type + "-PowerBehaviour", root);
			Resources.Register("Powers/" + type, Mat("Power-" + type));
			Effect("Custom", "Orb-" + type);
			Sound("Custom", "PowerOrb-" + type);
			Effect("Custom", "PowerOrb-" + type);
		}

		/// <summary>An arena's content: its platforms (G ground block, L passable ledge, M moving
		/// ledge, W wall), four player and three orb spawn points, the limits that kill, and a
		/// camera focus.</summary>
		static void ArenaPrefab(ArenaConfig config, params (string name, float x, float y, float w, float h, char kind)[] blocks)
		{
			GameObject root = Prefab("Arena_" + config.ArenaPath);
			root.Add<Arena>();
			foreach (var b in blocks)
			{
				GameObject go = Go(b.name, root.transform, x: b.x, y: b.y);
				go.Add<BoxCollider2D>(c => c.size = new Vector2(b.w, b.h));
				go.Add<Platform>(p =>
				{
					p.isWall = b.kind == 'G' || b.kind == 'W';
					p.isWalkable = b.kind != 'W';
					p.isPassable = b.kind == 'L' || b.kind == 'M';
					p.sineMovementX = b.kind == 'M' ? 2 : 0;
				});
			}
			float[] spawnX = { -5, 5, -2, 2 };
			for (int i = 0; i < 4; i++)
			{
				int n = i;
				Go("PlayerSpawn", root.transform, x: spawnX[i], y: -2).Add<SpawnPoint>(s =>
				{
					s.type = SpawnPoint.SpawnPointType.FreeForAll;
					s.facing = spawnX[n] < 0 ? Facing.Right : Facing.Left;
				});
			}
			foreach (Vector2 at in new[] { new Vector2(0, 4), new Vector2(-4.5f, 1.5f), new Vector2(4.5f, 1.5f) })
				Go("OrbSpawn", root.transform, x: at.x, y: at.y).Add<SpawnPoint>(s =>
				{
					s.target = SpawnPoint.SpawnPointTarget.Orb;
					s.type = SpawnPoint.SpawnPointType.FreeForAll;
				});
			foreach (var (name, x, y, w, h) in new[] { ("LimitBottom", 0f, -12f, 44f, 4f), ("LimitTop", 0f, 15f, 44f, 4f), ("LimitLeft", -18f, 1f, 4f, 30f), ("LimitRight", 18f, 1f, 4f, 30f) })
			{
				GameObject limit = Go(name, root.transform, x: x, y: y);
				limit.Add<BoxCollider2D>(c => { c.size = new Vector2(w, h); c.isTrigger = true; });
				limit.Add<Limit>();
			}
			Go("CameraFocus", root.transform, y: -1).Add<CameraFocus>();
			Resources.Register("Prefabs/Arenas/Arena_" + config.ArenaPath, root);
		}
		#endregion
	}
}
