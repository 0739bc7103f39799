// Pause, moveset, resume and quit during a match.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WeldeMex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Three tests of pausing a match: driven from phones through the host, then by calling the
	/// match controller directly.
	/// </summary>
	public class PauseTests
	{
		/// <summary>
		/// Finds the fighter of the given player among all ActorMover objects in the scene; First
		/// throws if that player has no fighter.
		/// </summary>
		static ActorMover Fighter(PlayerNumber n) => Object.FindObjectsOfType<ActorMover>().First(a => a.playerNumber == n);

		[Fact]
		public void PhonesPauseShowTheMovesResumeAndQuitTheMatch()
		{
			// Two phones reach the main menu, pick the Time mode and continue to the arenas.
			var play = new Play().ToMainMenu(2).Send(1, "change_mode", "Time").Send(1, "change_page", "Continue").Do("wait 1");
			play.Send(1, "change_page", "Continue").Do("wait 1");
			// Phone i picks fighter i - 1 and marks itself ready.
			for (int i = 1; i <= 2; i++) play.Send(i, "change_fighter", (i - 1).ToString()).Send(i, "player_ready");
			play.Do("wait 2");
			// The first match is held on the controllers screen: only the continue reminder.
			string screen = play.Screen();
			Assert.Contains("Continue: start the fight", screen);
			Assert.DoesNotContain("Home: quit the match", screen);
			// Starts the fight, waits out the five-second countdown, then phone 2's pad is set to
			// left so its fighter walks.
			play.Send(1, "change_page", "Continue").Do("wait 5", Play.Pad(2, left: true), "wait 0.2");

			var clock = Object.FindObjectOfType<UIMatchTime>().timeTextUI;
			play.Send(1, "change_page", "Pause");
			// The position is taken before the wait so the check below shows the fighter stood
			// still while paused.
			Vector3 at = Fighter(PlayerNumber.Two).transform.position;
			play.Do("wait 1");
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(at, Fighter(PlayerNumber.Two).transform.position);
			Assert.Equal("page:Moveset", play.ActionsTo(2).Last());
			screen = play.Screen();
			foreach (string line in new[] { "Name: On the ground", "Name: Jab", "Button: tap", "Name: Flying kick", "Button: hold", "Name: In the air", "Name: Spike", "Home: quit the match", "Resume: back to the fight" })
				Assert.Contains(line, screen);
			Assert.DoesNotContain("Continue: start the fight", screen);
			Assert.DoesNotContain("PlayerName", screen);

			// A second Pause while paused, then Controllers, opens the how-to-play screen.
			play.Send(1, "change_page", "Pause").Send(1, "change_page", "Controllers");
			Assert.Contains("Title: How to play", play.Screen());
			// The clock text is read while stopped; after resuming it must differ, so match time
			// runs again.
			string stopped = clock.text;
			play.Send(1, "change_page", "Resume").Do("wait 1.5");
			Assert.Equal("page:Resume", play.ActionsTo(1).Last());
			Assert.Equal(1, Time.timeScale);
			Assert.NotEqual(stopped, clock.text);
			// The pad has been left since before the pause, so after resuming the fighter goes on
			// walking left by more than one unit.
			Assert.True(Fighter(PlayerNumber.Two).transform.position.x < at.x - 1);
			screen = play.Screen();
			Assert.DoesNotContain("How to play", screen);
			Assert.Contains("PlayerName: P2", screen);

			// Home from the pause menu quits the match, which resets the time scale and returns to
			// the menu scene.
			play.Send(1, "change_page", "Pause").Send(1, "change_page", "Home").Do("wait 1");
			Assert.True(GameController.I.LatestMatchResults.IsQuit);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
			Assert.Contains("Title: Choose how to play", play.Screen());
			// Of the end_match and page messages, the last two must be end_match and then the Home
			// page, in that order.
			Assert.Equal(new[] { "end_match", "page:Home" }, play.ActionsTo(1).Where(a => a == "end_match" || a.StartsWith("page:")).TakeLast(2));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void PauseAndResumeAreGuarded()
		{
			new Play("Map_Loc1_Test").Do("wait 0.5");
			MatchController match = MatchController.I;
			// Before the start the overlay is hidden; only a real resume shows it.
			GameObject header = GameObject.Find("Game_Canvas_Overlay").GetComponentInChildren<UIMatchPlay>(true).transform.parent.gameObject;
			int pauses = 0, resumes = 0;
			match.onPauseMatch += () => pauses++;
			match.onResumeMatch += () => resumes++;

			// A resume with no pause before it fires nothing and leaves the header hidden.
			match.ResumeMatch();
			Assert.Equal(0, resumes);
			Assert.False(header.activeSelf);
			// Pausing twice fires the event once; likewise resuming twice below.
			match.PauseMatch();
			match.PauseMatch();
			Assert.Equal(1, pauses);
			Assert.Equal(0, Time.timeScale);
			match.ResumeMatch();
			match.ResumeMatch();
			Assert.Equal(1, resumes);
			Assert.Equal(1, Time.timeScale);
			Assert.True(header.activeSelf);
		}

		[Fact]
		public void QuitMatchResumesAndGivesQuitResultsWithNoWinner()
		{
			// Five and a half seconds gets past the countdown so the match is playing.
			var play = new Play("Map_Loc1_Test").Do("wait 5.5");
			MatchController match = MatchController.I;
			int ends = 0;
			match.onEndMatch += () => ends++;
			// A score of 3 is set so the results can be checked to keep it after the quit.
			match.scoresController.PlayerStates.First(ps => ps.playerNumber == PlayerNumber.One).currentScore = 3;
			match.PauseMatch();

			match.QuitMatch();
			MatchResults results = GameController.I.LatestMatchResults;
			Assert.Equal(1, ends);
			Assert.Equal(1, Time.timeScale);
			Assert.False(match.IsPlaying);
			Assert.True(results.IsQuit);
			Assert.True(results.IsDraw());
			Assert.Equal(PlayerNumber.NONE, results.winningPlayerNumber);
			Assert.Equal(3, results.GetPlayerState(PlayerNumber.One).currentScore);
			Assert.Equal(2, results.playerStates.Length);
			Assert.Null(results.teamStates);
			// Auto restart is on in this scene, but a quit match stays over.
			play.Do("wait " + (match.restartMatchDelay + GameController.I.MatchConfig.gmConfig.prepareSeconds + 0.5f));
			Assert.False(match.IsPlaying);
			Assert.Equal(3, match.scoresController.GetPlayerScore(PlayerNumber.One));
		}
	}
}
