// A match played from the phones to the results screen and a rematch, and the rules it
// rests on (termination, scores, the pad's parsing, push, jumps, attack parts, platforms).
using System.Linq;
using UnityEngine;
using WeldeMex;
using Xunit;

namespace Tests
{
	public class MatchTests
	{
		internal static ActorMover Fighter(int n) => MatchController.I.actorsController.GetActorOfPlayer((PlayerNumber)n);
		static int Score(int n) => MatchController.I.scoresController.GetPlayerScore((PlayerNumber)n);

		/// <summary>The keyboard match an arena scene starts (P1, P2; restarting 3 s after an end).</summary>
		internal static Play Arena(string scene = "Map_Loc1_1") => new Play(scene).Do("wait 6");

		internal static GameModeConfig Mode(int i) => GameController.I.MatchConfig.gmConfig = Host.Data.Unlock.AllGameModes[i];

		[Theory]
		[InlineData("Score", 2)]
		[InlineData("Teams", 4)]
		public void MatchFromThePhonesToResultsAndRematch(string mode, int phones)
		{
			var p = new Play().ToMainMenu(phones).Send(1, "change_mode", mode).Send(1, "change_page", "Continue").Do("wait 1");
			p.Send(1, "change_page", "Continue").Do("wait 1");
			// Teams alternate; the fighters are the free Ember, Frost, Gale and Rook.
			for (int i = 1; i <= phones && mode == "Teams"; i++) p.Send(i, "change_team", ((i - 1) % 2).ToString()).Send(i, "player_ready");
			for (int i = 2; i <= phones; i++) p.Do("wait 1").Send(i, "change_fighter", (i == 2 ? 1 : i).ToString());
			for (int i = 1; i <= phones; i++) p.Send(i, "player_ready").Do("wait 1");
			// Loaded behind the controllers screen, the match waits for the main phone.
			Assert.Equal(new[] { "loading_first_match", "ready_first_match" }, p.ActionsTo(2).Where(a => a.EndsWith("match")));
			Assert.False(MatchController.I.IsMatchStarted);
			Assert.Equal(new[] { "Ember", "Frost", "Gale", "Rook" }.Take(phones), Enumerable.Range(1, phones).Select(i => Fighter(i).cCfg.characterName));
			p.Send(1, "change_page", "Continue").Do("wait 5");
			Assert.True(MatchController.I.IsPlaying);
			Assert.Equal(new[] { -5f, 5f, -2f, 2f }.Take(phones), Enumerable.Range(1, phones).Select(i => Fighter(i).transform.position.x));

			// P2 walks to the right edge and stops there; P1 follows and knocks it out, again and
			// again, up to the score target.
			p.Do(Play.Pad(2, right: true), "wait 0.3", Play.Pad(2), "wait 0.5");
			Assert.Equal((-5f, true), (Fighter(1).transform.position.x, Fighter(2).transform.position.x > 7));
			p.Do(Play.Pad(1, right: true), "wait 1.8", Play.Pad(1), "wait 0.5");
			for (int i = 1; i <= (mode == "Teams" ? 4 : 3); i++)
			{
				if (i > 1) p.Do(Play.Pad(2, right: true), "wait 2.3", Play.Pad(2), "wait 1");
				p.Do(Play.Pad(1, attack: true), "wait 0.1", Play.Pad(1), "wait 2.5");
				Assert.Equal((2 * i, -i), (Score(1), Score(2)));
			}
			Assert.False(MatchController.I.IsPlaying);
			Assert.Contains(mode == "Teams" ? "WinState: <color=#FF0000>Red</color> team wins!" : "WinState: <color=#FF0000>P1</color> wins!", p.Screen());

			p.Do("wait 5");
			Assert.Contains("end_match", p.ActionsTo(2));
			string results = p.Screen().Replace("\n  ", "|");
			// Per team, or the winner apart and the others numbered by rank.
			Assert.Contains(mode == "Teams" ? "TeamScore: 8|PlayerName: <color=#FF0000>P1" : "Score: 6|Number: 2|PlayerName: <color=#0000FF>P2", results);
			// A phone leaving and coming back redraws the list.
			p.Do("disconnect " + phones, "wait 0.5", "connect " + phones + " P" + phones, "wait 0.5");

			p.Send(1, "change_page", "Continue").Do("wait 6");
			Assert.Equal(new[] { "end_match", "loading_match", "start_match" }, p.ActionsTo(2).Where(a => a.EndsWith("match")).TakeLast(3));
			Assert.True(MatchController.I.IsPlaying);
			Assert.Equal((0, 0), (Score(1), Score(2)));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TerminationRules()
		{
			Play p = Arena();
			MatchController m = MatchController.I;
			// Time: a tie past the limit goes on as overtime; a lead ends it.
			Mode(2).timeLimit = 2;
			p.Do("wait 1.5");
			Assert.True(m.IsPlaying && m.IsOvertime);
			Fighter(2).Life.HandleDeath();
			p.Do("wait 0.1");
			Assert.Equal((false, PlayerNumber.One), (m.IsPlaying, m.LatestMatchResults.winningPlayerNumber));

			// Lives, after the restart: both losing their last life together is a draw, read
			// under the current team setting.
			Mode(3);
			p.Do("wait 8.5");
			for (int i = 0; i < 3; i++)
			{
				Assert.True(m.IsPlaying);
				Fighter(1).Life.HandleDeath();
				Fighter(2).Life.HandleDeath();
				p.Do("wait 1.1");
			}
			Assert.Equal((false, PlayerNumber.NONE, true), (m.IsPlaying, m.LatestMatchResults.winningPlayerNumber, m.LatestMatchResults.IsDraw()));
			var won = new MatchResults { winningPlayerNumber = PlayerNumber.Two };
			Assert.False(won.IsDraw());
			Mode(1);
			Assert.True(won.IsDraw());
		}

		[Fact]
		public void ScoreRules()
		{
			Play p = Arena();
			ScoresController s = MatchController.I.scoresController;
			(int, int, bool, bool) Scores() => (Score(1), Score(2), s.IsWinning(PlayerNumber.One), s.IsWinning(PlayerNumber.Two));
			// A death with no blow since landing is a suicide; a tie has no leader.
			Fighter(2).Life.HandleDeath();
			Assert.Equal((0, -1, true, false), Scores());
			Fighter(1).Life.HandleDeath();
			Assert.Equal((-1, -1, false, false), Scores());
			// After the respawn invulnerability, the last attacker gets the kill.
			p.Do("wait 2.1");
			Fighter(2).Life.HandleHurt(new BlowParams { damage = 1, attacker = Fighter(1), attackPart = Fighter(1).GetComponentInChildren<AttackPart>(true) });
			Fighter(2).Life.HandleDeath();
			Assert.Equal((1, -2, true, false), Scores());
			// Deaths after the end count for nothing.
			GameController.I.MatchConfig.gmConfig.scoreTarget = 1;
			p.Do("wait 0.1");
			Fighter(1).Life.HandleDeath();
			Assert.Equal((1, -2, true, false), Scores());
		}

		[Fact]
		public void PadMessagesAreReadForTheirPlayerOnly()
		{
			Play p = Arena();
			var pad = new ActorAirConsoleInputController(Fighter(2));
			var input = new ActorInput();
			string Read()
			{
				pad.GetInput(input, 0);
				return string.Concat("LRUDAJ".Where((c, i) => new[] { input.left, input.right, input.up, input.down, input.attack, input.jumpPressed }[i]));
			}
			// A pad sample holding the keys among l, r, u, d and t(ouch).
			string P(string on) => "{" + string.Join(",", "left right up down touch".Split(' ').Select(k => k + ":" + on.Contains(k[0]).ToString().ToLower())) + "}";
			// Layout 1, batched samples: a direction held in any counts, an attack per release, a
			// jump per press. P1's device (0) does not move P2.
			p.Do("send 1 {element:'DpadMove_1',data:{value:{DpadMove_1:[" + P("rt") + "," + P("ut") + "],ButtonAttack_1:[true,false],ButtonJump_1:[true,false,true]}}}", Play.Pad(0, left: true, attack: true));
			Assert.Equal(new[] { "RUAJ", "RUJ", "RU" }, new[] { Read(), Read(), Read() });
			// Layout 0: the attack pad attacks in its direction; the move pad moves.
			string L0(string attackPad, string movePad) => "send 1 {element:'DpadAttack_0',data:{value:{DpadAttack_0:[" + attackPad + "],DpadMove_0:[" + movePad + "],ButtonJump_0:[false]}}}";
			var read = new[] { L0(P("dt"), P("")), L0(P(""), P("")), L0(P(""), P("lt")) }.Select(line => { p.Do(line); return Read(); });
			Assert.Equal(new[] { "DA", "D", "L" }, read.ToArray());
			// A device no player has is passed over.
			p.Do(Play.Pad(7, right: true));
			Assert.Equal("L", Read());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void HitsPushByDamageAndFacingOncePerPart()
		{
			Arena();
			ActorMover a = Fighter(1), b = Fighter(2);
			var blows = new System.Collections.Generic.List<BlowParams>();
			b.onHurt += blows.Add;
			Hitbox Box(string attack) => a.AttackHandler.GetComponentsInChildren<Hitbox>(true).First(h => h.AttackPart.Attack.name.StartsWith(attack));
			void Hit(ActorMover target, string attack) => target.GetComponentInChildren<CollisionHandler>().gameObject.SendMessage("OnTriggerEnter2D", Box(attack).GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
			Hit(a, "Kick");
			Hit(b, "Kick");
			Hit(b, "Kick");
			// Push * damageToPushFactor * (1 + damage / 100), then min, then max; a fixed
			// direction follows the attacker's facing, a radial one points away from the hitbox.
			a.SetFacing(Facing.Left);
			Box("Jab").minPushImpulse = 5;
			Box("Jab").maxPushImpulse = 3;
			Hit(b, "Jab");
			Hit(b, "AirSpin");
			Assert.Equal(new[] { 8, 6, 7 }, blows.Select(x => x.damage));
			Assert.Equal(new[] { 1.8, 3, 1.596 }, blows.Select(x => System.Math.Round(x.impulse, 3)));
			Assert.Equal(new Vector2(1, 0.4f).normalized, blows[0].pushDirection);
			Assert.Equal(new Vector2(-1, 0.3f).normalized, blows[1].pushDirection);
			Assert.Equal(((Vector2)(b.transform.position - Box("AirSpin").transform.position)).normalized, blows[2].pushDirection);
		}

		[Fact]
		public void JumpRules()
		{
			Arena();
			ActorMover a = Fighter(1);
			int jumps = 0;
			a.onJump += () => jumps++;
			var jump = new ActorConfig.JumpParameters { impulse = 10, direction = new Vector2(1, 1), directionalControl = true, directionalControlFactor = 0.5f };
			// A jump breaks the fall, adds the impulse along its direction capped at the impulse,
			// then directional control; out of jumps, nothing.
			a.ForceVelocity(new Vector2(3, -20));
			a.JumpsHandler.Jump(jump);
			Assert.False(a.IsOnGround);
			Assert.True(Vector2.Distance(new Vector2(10.071f, 7.071f).normalized * 10, a.Velocity) < 0.001f);
			a.ResetVelocity();
			a.CurrentInput.left = true;
			a.JumpsHandler.Jump(jump);
			a.JumpsHandler.Jump(jump);
			Assert.Equal((2, true), (jumps, a.IsOutOfJumps));
			Assert.True(Vector2.Distance(new Vector2(2.071f, 7.071f), a.Velocity) < 0.001f);
		}

		[Fact]
		public void AttackPartsFollowComboSkipAndCancelRules()
		{
			Play p = Arena();
			// A: combo window 0.1-0.25 s, skipped by a hit; B needs a key in A's window; C plays
			// anyway and is cancelled by hurt.
			var root = new GameObject("Combo");
			root.AddComponent<Attack>();
			foreach (string n in new[] { "A", "B", "C" })
			{
				var part = new GameObject(n).AddComponent<AttackPart>();
				part.transform.SetParent(root.transform);
				(part.duration, part.startComboWindow, part.endComboWindow) = (0.3f, 0.1f, 0.25f);
				part.skippedByHit = n == "A";
				part.comboRequiresKey = n == "B";
				part.resetsComboBreaking = part.cancelledByHurt = n == "C";
			}
			Resources.Register("Test/Combo", root);
			ActorAttackHandler h = Fighter(1).AttackHandler;
			string log = "";
			h.onAttackPartStart += part => log += part.name;
			h.onAttackEnd += a => log += "|";
			void Perform() => h.PerformCustomAttack(root.GetComponent<Attack>(), false, true);

			foreach (string key in new[] { "wait 0.05", "wait 0.15" })
			{
				Perform();
				p.Do(key);
				h.PokeWithKey();
				p.Do("wait 1");
			}
			Perform();
			p.Do("wait 0.2");
			h.CurrentMainAttack.PokeWithHit();
			p.Do("wait 0.35");
			Assert.False(h.IsPerformingMainAttack);
			Perform();
			p.Do("wait 0.35");
			h.CurrentMainAttack.PokeWithHurt();
			p.Do("wait 0.05");
			// A key before the window breaks the combo, one inside keeps it; a hit cuts A short
			// (all over before C's end); hurt cancels the attack.
			Assert.Equal("AC|ABC|AC|AC|", log);
			Assert.False(h.IsPerformingMainAttack);

			// Looping with no limit, a broken combo that no later part mends ends the attack.
			var loop = new GameObject("Loop").AddComponent<Attack>();
			(loop.looping, loop.maxLoops) = (true, new ToggledInt());
			foreach (string n in new[] { "A", "B" })
			{
				var part = new GameObject(n).AddComponent<AttackPart>();
				part.transform.SetParent(loop.transform);
				(part.duration, part.startComboWindow, part.endComboWindow, part.comboRequiresKey) = (0.3f, 0.1f, 0.25f, n == "B");
			}
			Resources.Register("Test/Loop", loop.gameObject);
			log = "";
			var run = System.Threading.Tasks.Task.Run(() => { h.PerformCustomAttack(loop, false, true); p.Do("wait 1"); });
			Assert.True(run.Wait(10000));
			Assert.Equal("A|", log);

			// A homing shot with nobody to chase (one team) keeps its course.
			Mode(1);
			Fighter(2).teamNumber = Fighter(1).teamNumber;
			var shot = new GameObject("Shot").AddComponent<Attack>();
			var flight = new GameObject("Flight").AddComponent<AttackPart>();
			flight.transform.SetParent(shot.transform);
			(flight.duration, flight.projectileVelocity, flight.homing, flight.followActor) = (0.5f, new Vector2(10, 0), true, false);
			Resources.Register("Test/Shot", shot.gameObject);
			float from = Fighter(1).transform.position.x;
			h.PerformCustomAttack(shot);
			p.Do("wait 0.2");
			AttackPart fired = Object.FindObjectsOfType<AttackPart>().Single(ap => ap.name == "Flight");
			Assert.True(fired.transform.position.x > from + 1.5f);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void FightersLandStopAtWallsDescendLedgesAndBounce()
		{
			Play p = Arena("Map_Loc3_1");
			ActorMover a = Fighter(1), b = Fighter(2);
			// Landed from the spawn points, P1 walks into the left wall and stops.
			Assert.True(a.IsOnGround && a.transform.position.y == -2.5f);
			p.Do("key A down", "wait 2", "key A up");
			Assert.Equal(new Vector3(-6.6f, -2.5f, 0), a.transform.position);
			// P2 drops onto the passable ledge and holds down: it goes through to the ground only.
			b.OffsetPosition(new Vector2(-4.5f, 3.5f));
			p.Do("wait 1");
			Assert.True(b.IsOnGround && b.transform.position.y == 0.65f);
			p.Do("key DownArrow down", "wait 1.5", "key DownArrow up");
			Assert.True(b.IsOnGround && b.transform.position.y == -2.5f);

			// Knocked into the ground fast, P2 bounces; slower, it lands badly and stops.
			var blow = new BlowParams { impulse = 10, pushDirection = Vector2.down, attackPart = a.GetComponentInChildren<AttackPart>(true), attacker = a };
			b.OffsetPosition(new Vector2(3.5f, 2));
			b.aCfg.outOfControlSpeedMagnitude = 20;
			p.Do("wait 0.05");
			b.Life.HandleHurt(blow);
			p.Do("wait 0.45");
			Assert.True(b.IsOutOfControl && b.Velocity.y > 0 && b.transform.position.y > -2.5f);
			int badLandings = 0;
			b.onBadLanding += () => badLandings++;
			b.aCfg.outOfControlSpeedMagnitude = 14;
			b.Life.HandleHurt(blow);
			p.Do("wait 0.5");
			Assert.Equal((1, false), (badLandings, b.IsOutOfControl));
			// Knocked straight down just above the ground, it comes back under control there.
			b.OffsetPosition(new Vector2(0, 0.17f));
			p.Do("wait 0.02");
			blow.impulse = 1;
			b.Life.HandleHurt(blow);
			p.Do("wait 0.5");
			Assert.True(b.IsOnGround && b.transform.position.y == -2.5f);
			Assert.Empty(Engine.Exceptions);
			blow.impulse = 10;
			// Knocked up from the ground, P1 flies.
			blow.pushDirection = new Vector2(0.6f, 0.8f);
			a.Life.HandleHurt(blow);
			p.Do("wait 0.5");
			Assert.True(a.transform.position.y > -2);
		}
	}
}
