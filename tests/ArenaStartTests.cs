// Starting straight in an arena scene: keyboard players, auto restart and AI fighters.
using System.Linq;
using AndroidTV;
using UnityEngine;
using UnityEngine.SceneManagement;
using WeldeMex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Loads the arena test scene through the Play host, which advances time with "wait" lines and
	/// presses keys with "key" lines, then checks the match, the fighters and the keyboard mapping
	/// directly. Fighter finds a fighter by its player number, so it is only called after the waits
	/// that let the match start. Counters hooked onto the fighters' events add 1 for player one and
	/// 10 for player two, so one sum tells who acted.
	/// </summary>
	public class ArenaStartTests
	{
		/// <summary>
		/// First throws if no fighter holds that number.
		/// </summary>
		static ActorMover Fighter(PlayerNumber n) => Object.FindObjectsOfType<ActorMover>().First(a => a.playerNumber == n);

		[Fact]
		public void ArenaSceneStartsAKeyboardMatchOnItsOwn()
		{
			var play = new Play("Map_Loc1_Test").Do("wait 5.5");
			Assert.True(MatchController.I.IsPlaying);
			ActorMover one = Fighter(PlayerNumber.One), two = Fighter(PlayerNumber.Two);
			Assert.False(one.aiControlled || two.aiControlled);
			// An 11 means each fighter acted exactly once; two jumps by player one and none by
			// player two would give 2.
			int attacks = 0, jumps = 0;
			one.AttackHandler.onAttackStart += a => attacks += 1;
			two.AttackHandler.onAttackStart += a => attacks += 10;
			one.onJump += () => jumps += 1;
			two.onJump += () => jumps += 10;
			float x1 = one.transform.position.x, x2 = two.transform.position.x;

			// D moves player one right and LeftArrow moves player two left; half a second must
			// carry each more than one unit.
			play.Do("key D down", "key LeftArrow down", "wait 0.5", "key D up", "key LeftArrow up");
			Assert.True(one.transform.position.x > x1 + 1);
			Assert.True(two.transform.position.x < x2 - 1);
			play.Do("key J down", "key Keypad1 down", "wait 0.1", "key J up", "key Keypad1 up", "wait 1");
			play.Do("key K down", "key Keypad2 down", "wait 0.1", "key K up", "key Keypad2 up", "wait 0.5");
			Assert.Equal(11, jumps);
			Assert.Equal(11, attacks);

			// The flag is static, so it stays set for later tests run in the same process.
			MatchController.ENABLE_KEYBOARD_PAUSE = true;
			play.Do("key P down", "key P up", "wait 0.5");
			// A timeScale of 0 is the paused state, and the second press brings back 1.
			Assert.Equal(0, Time.timeScale);
			play.Do("key P down", "key P up");
			Assert.Equal(1, Time.timeScale);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void AnEndedMatchRestartsInPlaceWhenAutoRestartIsOn()
		{
			var play = new Play("Map_Loc1_Test").Do("wait 5.5");
			MatchController match = MatchController.I;
			PlayerState one = match.scoresController.PlayerStates.First();
			one.currentScore = 5;
			play.Do("wait 0.1");
			Assert.False(match.IsPlaying);
			// Stopping 0.3 s short of restartMatchDelay leaves the score at 5; the next 0.5 s
			// passes the delay, and the reset shows while the new match is still preparing.
			play.Do("wait " + (match.restartMatchDelay - 0.3f));
			Assert.Equal(5, one.currentScore);
			play.Do("wait 0.5");
			Assert.Equal(0, one.currentScore);
			Assert.False(match.IsPlaying);
			play.Do("wait " + GameController.I.MatchConfig.gmConfig.prepareSeconds);
			Assert.True(match.IsPlaying);
			Assert.Equal("Map_Loc1_Test", SceneManager.GetActiveScene().name);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void KeyboardMapsPlayerTwoApartAndGivesNotAssignedNothing()
		{
			new Play("Map_Loc1_Test");
			var keys = new KeyboardActorInputController();
			// Player two reads the arrows and Keypad1 and Keypad2, while S and D belong to player
			// three.
			foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.S, KeyCode.D })
				Input.SetKey(key, true);

			var two = new ActorInput();
			keys.Update(PlayerNumber.Two);
			keys.GetInput(two, PlayerNumber.Two);
			Assert.True(two.up && two.jumpPressed && two.attack);
			Assert.False(two.down || two.right || two.left);
			// One press gives one jump.
			Engine.Frame();
			keys.Update(PlayerNumber.Two);
			keys.GetInput(two, PlayerNumber.Two);
			Assert.False(two.jumpPressed);

			var three = new ActorInput();
			keys.Update(PlayerNumber.Three);
			keys.GetInput(three, PlayerNumber.Three);
			Assert.True(three.down && three.right);
			Assert.False(three.up || three.attack || three.jumpPressed);

			// NotAssigned leaves the input as it was, so the preset left stays true.
			var none = new ActorInput { left = true };
			keys.Update(PlayerNumber.NotAssigned);
			keys.GetInput(none, PlayerNumber.NotAssigned);
			Assert.True(none.left);
			Assert.False(none.down || none.right);
		}

		[Fact]
		public void WithTestPerformancePlayersAfterTheFirstAreAI()
		{
			var play = new Play("Map_Loc1_Test").Do("wait 0.5");
			// The flag is set before the arena reloads and the match starts, so the new match
			// assigns its fighters with it on.
			AndroidTVManager.I.testPerformance = true;
			GameController.I.LoadCurrentMatchArena();
			play.Do("wait 0.5");
			GameController.I.StartMatch();
			play.Do("wait 5.2");
			ActorMover one = Fighter(PlayerNumber.One), two = Fighter(PlayerNumber.Two);
			Assert.False(one.aiControlled);
			Assert.True(two.aiControlled);
			int jumps = 0, attacks = 0;
			two.onJump += () => jumps++;
			two.AttackHandler.onAttackStart += a => attacks++;
			play.Do("wait 2");
			Assert.True(jumps > 0 && attacks > 0);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
