// What the TV shows and plays around a match: the HUD through the host, then the rules it rests
// on (damage colours, the clock, the camera, sound mutes, the managers' resource fallbacks).
using System.Linq;
using UnityEngine;
using WeldeMex;
using Xunit;

namespace Tests
{
	public class DisplayTests
	{
		static UIActorState Panel(int player) => Object.FindObjectsOfType<UIActorState>().Single(s => s.name == "PlayerState PL" + player);

		static ActorMover Fighter(int player) => MatchController.I.actorsController.GetActorOfPlayer((PlayerNumber)player);

		static void Blow(ActorMover from, ActorMover to, int damage, float impulse = 0) => to.Life.HandleHurt(new BlowParams
		{
			damage = damage, impulse = impulse, pushDirection = Vector2.right, attacker = from,
			attackPart = from.GetComponentInChildren<AttackPart>(true),
		});

		static AudioClip Clip(string path)
		{
			AudioClip clip = AudioClip.Create(path, 22050, 1, 44100, false);
			Resources.Register(path, clip);
			return clip;
		}

		static Material Mat(string path)
		{
			var material = new Material(Shader.Find("Standard"));
			Resources.Register(path, material);
			return material;
		}

		/// <summary>Whether a clip of that name plays on any source.</summary>
		static bool Sounding(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

		[Fact]
		public void HudFollowsTheFightThroughTheHost()
		{
			var play = new Play().ToMatch(2);
			// The debug overlays, switched on as a developer would.
			GameObject.Find("Game_Canvas").GetComponentInChildren<ActorDebugger>(true).transform.parent.gameObject.SetActive(true);
			string screen = play.Do(Play.Pad(1, attack: true), Play.Pad(1), "wait 0.5").Screen();
			Assert.Matches("ActorDebugger: <color=green>OnGround</color>.*JumpCount: 0", screen);
			Assert.Matches("AttackDebugger: .* : Jab", screen);
			Assert.Contains("Name: <color=#FF0000>P1</color>", screen);
			Assert.Single(Panel(1).GetComponentsInChildren<UICharIcon>());

			// A fall: the KO sound, the score and the kill notice with its two icons, then a
			// respawn with the invulnerable look on every renderer.
			play.Do(Play.Pad(1, left: true));
			while (Fighter(1).Life.IsAlive) play.Do("wait 0.05");
			play.Do(Play.Pad(1));
			Assert.True(Sounding("Dummy-KO"));
			screen = play.Screen();
			Assert.Contains("Score: -1", screen);
			Assert.Equal(Color.red, Panel(1).scoreTextUI.color);
			Assert.Contains("Text: <color=#FF0000>P1</color> fell out", screen);
			Assert.Equal(2, Object.FindObjectOfType<UIKiller>().GetComponentsInChildren<UICharIcon>().Length);
			while (!Fighter(1).Life.IsAlive) play.Do("wait 0.05");
			play.Do("wait 0.1");
			Assert.StartsWith("Ember-invulnerable", Fighter(1).GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);
			Assert.DoesNotContain("fell out", play.Do("wait 3").Screen());
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>A model with an arm in the body's material and a sword in its own, with a
		/// weapon look for invulnerability, and a blocking tint that brings its own material.</summary>
		[Fact]
		public void EachFighterKeepsItsOwnLook()
		{
			var play = new Play();
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Fighter");
			Transform model = prefab.GetComponentInChildren<Animator>().transform;
			foreach (string part in new[] { "Arm", "Sword" })
			{
				var renderer = new GameObject(part).AddComponent<MeshRenderer>();
				renderer.transform.SetParent(model);
				renderer.sharedMaterial = part == "Arm" ? model.GetComponent<SkinnedMeshRenderer>().sharedMaterial : Mat("Blade");
			}
			Resources.Register("Prefabs/Fighter", prefab);
			Mat("Characters/ember/emberWeapon-invulnerable").name = "Sword-invulnerable";
			Material tint = prefab.GetComponent<ActorColorer>().tintBlocking.material = Mat("Tint");
			play.ToMatch(2);
			ActorMover one = Fighter(1), two = Fighter(2);
			Material Look(ActorMover a, string part) => a.GetComponentsInChildren<Renderer>().First(r => r.name == part).sharedMaterial;
			Material Body(ActorMover a) => a.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial;

			// Invulnerable, the sword takes the weapon's look and the arm the body's.
			one.Invulnerable.SetOn();
			Assert.StartsWith("Sword-invulnerable", Look(one, "Sword").name);
			Assert.StartsWith("Ember-invulnerable", Look(one, "Arm").name);
			// Blocking, each fighter's tint material takes that fighter's colour; the asset keeps its own.
			one.Blocking.SetOn();
			two.Blocking.SetOn();
			Assert.Equal((Color.red, Color.blue), (Body(one).color, Body(two).color));
			Assert.Equal(default, tint.color);
			// A fighter with no invulnerable look keeps the one it has.
			two.Blocking.SetOff();
			two.cCfg.codeName = "none";
			two.Invulnerable.SetOn();
			Assert.NotNull(Body(two));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void DamageTakesTheColourOfItsRangeFromTheRealDamage()
		{
			var play = new Play("Map_Loc1_Test").Do("wait 6");
			ActorMover one = Fighter(1), two = Fighter(2);
			UIActorState panel = Panel(2);
			Assert.Equal(Color.white, panel.damageTextUI.color);

			// While the count rises the colour is already the one of the damage taken.
			Blow(one, two, 55);
			play.Do("wait 0.02");
			Assert.Equal("1<size=40>%</size>", panel.damageTextUI.text);
			Assert.Equal(Color.yellow, panel.damageTextUI.color);
			play.Do("wait 2");
			Assert.Equal("55<size=40>%</size>", panel.damageTextUI.text);

			Blow(one, two, 50);
			play.Do("wait 2");
			Assert.Equal("105<size=40>%</size>", panel.damageTextUI.text);
			Assert.Equal(new Color(1f, 0.5f, 0f), panel.damageTextUI.color);
			Blow(one, two, 50);
			play.Do("wait 2");
			Assert.Equal(Color.red, panel.damageTextUI.color);

			// A new life starts from the start damage and its colour.
			two.Life.HandleDeath();
			play.Do("wait 1.5");
			Assert.Equal("0<size=40>%</size>", panel.damageTextUI.text);
			Assert.Equal(Color.white, panel.damageTextUI.color);
		}

		[Fact]
		public void ClockCountsDownRedInOvertimeGreyWhilePaused()
		{
			var play = new Play().ToMatch(2, "Time").Do("wait 10");
			var clock = Object.FindObjectOfType<UIMatchTime>();
			Assert.Equal("01:49", clock.timeTextUI.text);
			Assert.Equal(Color.white, clock.timeTextUI.color);

			play.Send(1, "change_page", "Pause").Do("wait 3");
			Assert.Equal("01:49", clock.timeTextUI.text);
			Assert.Equal(Color.grey, clock.timeTextUI.color);
			play.Send(1, "change_page", "Resume").Do("wait 1");
			Assert.Equal(Color.white, clock.timeTextUI.color);

			// Past the limit on a tie: overtime until the next score change ends it.
			GameController.I.MatchConfig.gmConfig.timeLimit = (int)MatchController.I.MatchTimeElapsed + 1;
			play.Do("wait 2");
			Assert.Equal("00:00", clock.timeTextUI.text);
			Assert.Equal(Color.red, clock.timeTextUI.color);
			Assert.True(clock.overtimeImage.gameObject.activeSelf);

			play.Do(Play.Pad(1, left: true), "wait 2.5", Play.Pad(1));
			Assert.False(clock.overtimeImage.gameObject.activeSelf);
			Assert.Contains("WinState: <color=#0000FF>P2</color> wins!", play.Screen());
		}

		[Fact]
		public void CameraFramesTheLivingFightersWithinItsLimitsAndShakes()
		{
			var play = new Play("Map_Loc1_Test").Do("wait 6");
			Camera camera = Camera.main;
			var controller = camera.GetComponent<CameraController>();
			ActorMover one = Fighter(1), two = Fighter(2);
			// Both fighters and the arena's focus (0, -1), the padded view as wide as they spread.
			Vector3 at = camera.transform.position;
			Assert.Equal(0f, at.x, 2);
			Assert.Equal((one.transform.position.y - 1f) / 2f, at.y, 2);
			float seen = camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, -at.z)).x - camera.ScreenToWorldPoint(new Vector3(0, 0, -at.z)).x;
			Assert.Equal(two.transform.position.x - one.transform.position.x, seen - 2 * controller.xWorldPadding, 1);

			// A hurt punches the camera off its framing, and it comes back.
			float most = 0;
			Blow(one, two, 5, 2);
			for (int i = 0; i < 20; i++)
			{
				play.Do("wait 0.02");
				most = Mathf.Max(most, Mathf.Abs(camera.transform.position.x - at.x));
			}
			Assert.True(most > 0.1f, "no shake: " + most);
			play.Do("wait 1");

			// A death punches it toward the dead fighter, who then leaves the framing; a single close
			// one is framed at the nearest zoom.
			GameController.I.MatchConfig.gmConfig.respawnTime = 10;
			one.Life.HandleDeath();
			play.Do("wait 0.1");
			Assert.True(camera.transform.position.x < at.x - 0.3f);
			play.Do("wait 2");
			Assert.Equal((two.transform.position.x) / 2f, camera.transform.position.x, 1);
			Assert.Equal(-controller.minZ, camera.transform.position.z, 1);

			// Far away, the camera stops at its world limit.
			two.enabled = false;
			two.transform.position = new Vector3(40, two.transform.position.y, 0);
			play.Do("wait 3");
			Assert.Equal(controller.xWorldLimit, camera.transform.position.x, 2);
		}

		[Fact]
		public void SoundsAndEffectsStartThroughTheHostsAssetsOnlyWhileUnmuted()
		{
			var play = new Play().ToMatch(2, seconds: 0);
			Assert.True(Sounding("Custom-UI-Confirm"));
			play.Do("wait 1.2");

			// The countdown ticks from its first second; a mute silences what starts meanwhile, and
			// its go shows with the start sound for the last second.
			SFXManager sfx = GameController.I.SFXManager;
			Assert.True(Sounding("Custom-Flow-Countdown"));
			sfx.SetSFXsOff();
			play.Do("wait 1");
			Assert.False(Sounding("Custom-Flow-Countdown"));
			sfx.SetSFXsOn();
			sfx.SetTemporarlyMuted(true);
			play.Do("wait 1");
			Assert.False(Sounding("Custom-Flow-Countdown"));
			sfx.SetTemporarlyMuted(false);
			play.Do("wait 1");
			Assert.True(Sounding("Custom-Flow-Start"));
			Assert.True(Object.FindObjectOfType<UICountdown>().images[0].enabled);
			play.Do("wait 1");

			// Music: either mute silences it, and it plays again only when both are off.
			MusicManager music = GameController.I.MusicManager;
			Assert.True(Sounding("Arena-Loc1"));
			music.SetMusicOff();
			music.SetTemporarlyMuted(true);
			music.SetMusicOn();
			Assert.False(Sounding("Arena-Loc1"));
			music.SetTemporarlyMuted(false);
			Assert.True(Sounding("Arena-Loc1"));

			// A jump and its landing, then a hit with its effect taken from the pool.
			play.Do(Play.Pad(1, jump: true), "wait 0.1", Play.Pad(1));
			Assert.True(Sounding("Dummy-Jump"));
			play.Do("wait 1.2");
			Assert.True(Sounding("Dummy-Land"));
			play.Do(Play.Pad(1, right: true), "wait 1.3", Play.Pad(1, attack: true), Play.Pad(1), "wait 0.3");
			Assert.True(Sounding("Standard-Weak-Hurt"));
			Assert.Contains(Object.FindObjectsOfType<VfxClip>(), v => v.name == "Dummy-Weak-Hurt(Clone)");

			// A power's loop keeps its own source while the fighter's plain sounds play.
			ActorMover one = Fighter(1);
			var speed = Resources.Load<PowerBehaviour>("Prefabs/PowerBehaviours/Speed-PowerBehaviour");
			one.PowerHandler.onPowerStart(speed);
			one.onJump();
			play.Do("wait 0.1");
			Assert.True(Sounding("Custom-PowerOrb-Speed") && Sounding("Dummy-Jump"));
			one.PowerHandler.onPowerStop(speed);
			Assert.False(Sounding("Custom-PowerOrb-Speed"));

			// The first orb comes with its sound; with the main phone's sound off nothing starts.
			while (Object.FindObjectOfType<PowerOrb>() == null) play.Do("wait 0.1");
			Assert.True(Sounding("Custom-PowerOrb-Spawn"));
			play.Send(1, "change_setting", "Sound").Do("wait 1", Play.Pad(2, jump: true), "wait 0.1", Play.Pad(2));
			Assert.False(Fighter(2).IsOnGround || Sounding("Dummy-Jump"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ManagersFallBackToSharedResourcesAndPoolEffects()
		{
			new Play("Map_Loc1_Test");
			GameController game = GameController.I;
			CharacterConfig ember = Host.Data.Unlock.AllCharacters[0], frost = Host.Data.Unlock.AllCharacters[1];
			AudioClip own = Clip("ember/ember-Land"), shared = Resources.Load<AudioClip>("Dummy/Dummy-Land"), shared1 = Clip("Dummy/Dummy-Land_1");
			Clip("Dummy/Dummy-Land_3");
			Assert.Same(own, game.SFXManager.GetCharacterSFX(ember, FeedbackType.Land));
			Assert.Equal(new[] { shared, shared1 }, game.SFXManager.LoadClips("Dummy/Dummy-Land"));
			Assert.Contains(game.SFXManager.GetCharacterSFX(frost, FeedbackType.Land), new[] { shared, shared1 });
			Assert.Null(game.SFXManager.GetCharacterSFX(frost, FeedbackType.WallLatch));

			Material plain = Mat("Characters/ember/ember-base"), local = Mat("Characters/ember/ember-base-Loc2");
			Material ownPower = Mat("Characters/ember/ember-Speed-Loc1"), atLoc = Mat("Powers/Speed-Loc2");
			Assert.Same(plain, game.MaterialsManager.GetCharacterMaterial(ember, "base", LocationType.Loc1));
			Assert.Same(local, game.MaterialsManager.GetCharacterMaterial(ember, "base", LocationType.Loc2));
			Assert.Null(game.MaterialsManager.GetCharacterMaterial(frost, "base", LocationType.Loc1));
			Assert.Same(ownPower, game.MaterialsManager.GetPowerMaterial(ember, PowerType.Speed, LocationType.Loc1));
			Assert.Same(atLoc, game.MaterialsManager.GetPowerMaterial(frost, PowerType.Speed, LocationType.Loc2));
			Assert.Same(Resources.Load<Material>("Powers/Speed"), game.MaterialsManager.GetPowerMaterial(frost, PowerType.Speed, LocationType.Loc1));

			// Effects: the shared set is pooled at loading; a copy comes back placed as the prefab,
			// and leaving the match frees every copy.
			VfxClip fx = game.VFXManager.GetHurtVFX(AttackDamageType.Standard, AttackStrength.Weak);
			Assert.Same(Resources.Load<VfxClip>("Dummy/Dummy-Weak-Hurt"), fx);
			game.VFXManager.PreloadResources();
			GameObject copy = game.VFXManager.TakeFromPool(fx);
			copy.SetActive(true);
			copy.transform.eulerAngles = new Vector3(0, 180, 0);
			copy.SetActive(false);
			Assert.Same(copy, game.VFXManager.TakeFromPool(fx));
			Assert.Equal(0f, copy.transform.eulerAngles.y);
			copy.SetActive(true);
			game.onMatchExitingEnd();
			Assert.False(copy.activeSelf);
		}
	}
}
