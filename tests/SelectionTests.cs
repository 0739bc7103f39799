// The arena, team and fighter selection screens, driven from the phones through the host.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WeldeMex;
using WeldeMex.UI;
using Xunit;

namespace Tests
{
	public class SelectionTests
	{
		static Play ToArenas(int players, string mode) =>
			new Play().ToMainMenu(players).Send(1, "change_mode", mode).Send(1, "change_page", "Continue").Do("wait 1");

		static JToken Sync(Play play, int device) => play.SentTo(device).Last(m => (string)m["action"] == "sync")["value"];

		static string Page(Play play, int device = 1) => play.ActionsTo(device).Last(a => a.StartsWith("page:"));

		static PlayerConfig Player(int number) => GameController.I.ConnectionsManager.GetPlayerConfig((PlayerNumber)number);

		static string Red() => string.Join(",", Object.FindObjectOfType<UITeamSelectionArea>().slotsDict[TeamNumber.One]
			.Select(s => s.IsOccupied ? (int)s.OccupyingPlayer + (s.IsPlayerReady ? "r" : "") : "-"));

		[Fact]
		public void ArenaScreen()
		{
			Play play = ToArenas(2, "Score").Send(1, "change_arena", "1");
			Assert.Contains("ArenaName: Harbor Docks", play.Screen());
			Assert.Contains("Name: Iron skin", play.Screen());
			Assert.DoesNotContain("Name: Ultimate", play.Screen());
			Assert.Equal(1, (int)Sync(play, 2)["arenaIndex"]);
			play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("element_premium", play.ActionsTo(1).Last());
			Assert.Equal("page:LocationSelection", Page(play));
			play.Do("click Arena_Loc1_1");
			Assert.Contains("ArenaName: Temple Yard", play.Screen());
			play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("page:FighterSelection", Page(play));
			Assert.Same(GameController.I.UnlockData.AllArenas[0], GameController.I.MatchConfig.arenaConfig);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TeamScreen()
		{
			Play play = ToArenas(3, "Teams").Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("page:TeamSelection", Page(play));
			Assert.Contains("Warning: Each team needs at least one player", play.Screen());
			play.Send(1, "change_team", "0").Send(2, "change_team", "1").Send(3, "change_team", "0");
			Assert.Contains("PlayerName: <color=#0000FF>P2</color>", play.Screen());
			Assert.DoesNotContain("Warning:", play.Screen());
			Assert.Equal(1, (int)Sync(play, 2)["teamIndex"]);
			play.Send(1, "player_ready").Send(2, "player_ready").Send(3, "player_ready").Do("wait 1");
			Assert.Equal("page:FighterSelection", Page(play));
			Assert.Equal(TeamNumber.Two, Player(2).teamNumber);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void FighterScreen()
		{
			Play play = ToArenas(2, "Score").Send(1, "change_page", "Continue").Do("wait 1");
			play.Send(2, "change_fighter", "1").Send(1, "player_ready");
			Assert.Equal(1, (int)Sync(play, 2)["fighterIndex"]);
			Assert.Equal("page:FighterSelection", Page(play));
			play.Send(2, "player_ready").Do("wait 1");
			Assert.Contains("page:InMatch_First", play.ActionsTo(1));
			Assert.Equal("Frost", Player(2).chosenCharacter.characterName);
			Assert.Equal("Ember", Player(1).chosenCharacter.characterName);
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>Arena and fighter steps wrap at both ends of their lists.</summary>
		[Fact]
		public void StepsWrapAtBothEnds()
		{
			Play play = ToArenas(2, "Score").Send(1, "change_arena", "-1");
			Assert.Equal(2, (int)Sync(play, 1)["arenaIndex"]);
			Assert.Equal("Crater", GameController.I.MatchConfig.arenaConfig.prettyName);
			play.Send(1, "change_arena", "1");
			Assert.Equal(0, (int)Sync(play, 1)["arenaIndex"]);
			play.Send(1, "change_page", "Continue").Do("wait 1").Send(2, "change_fighter", "-1");
			Assert.Equal(8, (int)Sync(play, 2)["fighterIndex"]);
			Assert.Equal("Nova", Player(2).chosenCharacter.characterName);
			play.Send(2, "change_fighter", "1");
			Assert.Equal(0, (int)Sync(play, 2)["fighterIndex"]);
			Assert.Equal("Ember", Player(2).chosenCharacter.characterName);
		}

		/// <summary>Continue from the arenas: a locked arena is refused to player One's phone, a
		/// new main player starts from the first arena and is refused a premium-only one, and a
		/// team mode goes on to the teams.</summary>
		[Fact]
		public void ArenaContinueRules()
		{
			Play play = ToArenas(2, "Teams").Send(1, "change_arena", "-1").Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("element_locked", play.ActionsTo(1).Last());
			Assert.Equal("page:LocationSelection", Page(play));
			play.Do("disconnect 1");
			Assert.Equal(0, (int)Sync(play, 2)["arenaIndex"]);
			Assert.Same(GameController.I.UnlockData.AllArenas[0], GameController.I.MatchConfig.arenaConfig);
			play.Send(2, "change_arena", "1").Send(2, "change_page", "Continue").Do("wait 1");
			Assert.Equal("page:LocationSelection", Page(play, 2));
			play.Send(2, "change_arena", "-1").Send(2, "change_page", "Continue").Do("wait 1");
			Assert.Equal("page:TeamSelection", Page(play, 2));
		}

		/// <summary>A team holds four; a fifth is refused; leaving a team or the game closes the
		/// gap and the players moved up keep their ready mark.</summary>
		[Fact]
		public void TeamCapacityAndCompaction()
		{
			Play play = ToArenas(5, "Teams").Send(1, "change_page", "Continue").Do("wait 1");
			for (int i = 1; i <= 5; i++) play.Send(i, "change_team", "0");
			Assert.Equal("element_locked", play.ActionsTo(5).Last());
			Assert.Equal(TeamNumber.NONE, Player(5).teamNumber);
			Assert.Equal("1,2,3,4", Red());
			play.Send(2, "player_ready").Send(1, "player_ready").Send(1, "change_team", "1");
			Assert.Equal("2r,3,4,-", Red());
			Assert.False((bool)Sync(play, 1)["ready"]);
			Assert.Equal(TeamNumber.Two, Player(1).teamNumber);
			play.Do("disconnect 3");
			Assert.Equal("2r,4,-,-", Red());
			Assert.Equal(TeamNumber.NONE, Player(3).teamNumber);
			play.Send(5, "change_team", "0");
			Assert.Equal("2r,4,5,-", Red());
		}

		/// <summary>Teams go on only with enough players, both teams filled and everyone in a team
		/// and ready; the warning says which is missing.</summary>
		[Fact]
		public void TeamAutoContinueConditions()
		{
			Play play = ToArenas(3, "Teams").Send(1, "change_page", "Continue").Do("wait 1");
			for (int i = 1; i <= 3; i++) play.Send(i, "change_team", "0").Send(i, "player_ready");
			play.Do("wait 1", "disconnect 3");
			Assert.Contains("Warning: Not enough players for this mode", play.Screen());
			play.Send(2, "change_team", "1").Send(2, "player_ready").Do("connect 3 P3", "wait 1");
			Assert.Equal("page:TeamSelection", Page(play));
			play.Send(3, "change_team", "1").Send(3, "player_ready").Do("wait 1");
			Assert.Equal("page:FighterSelection", Page(play));
		}

		/// <summary>Fighters: a fighter taken or premium-only is refused, a change drops ready, and
		/// the match starts only when all playing players are ready and enough for the mode.</summary>
		[Fact]
		public void FighterConfirmRules()
		{
			Play play = ToArenas(2, "Score").Send(1, "change_page", "Continue").Do("wait 1");
			play.Send(1, "player_ready").Send(2, "player_ready");
			Assert.Equal("element_locked", play.ActionsTo(2).Last());
			play.Send(2, "change_fighter", "2").Send(2, "player_ready");
			Assert.Equal("element_premium", play.ActionsTo(2).Last());
			play.Send(2, "change_fighter", "1").Send(1, "change_fighter", "1");
			Assert.False((bool)Sync(play, 1)["ready"]);
			play.Send(1, "player_ready").Do("disconnect 2", "wait 1");
			Assert.Equal("page:FighterSelection", Page(play));
			play.Do("connect 2 P2", "wait 1");
			Assert.Equal("page:FighterSelection", Page(play));
			play.Send(2, "player_ready").Do("wait 1");
			Assert.Contains("page:InMatch_First", play.ActionsTo(1));
		}
	}
}
