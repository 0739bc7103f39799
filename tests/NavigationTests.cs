// UIRemoteNavigationManager's rules: phone actions to menus and events, and player
// numbers to the phones' connection indices.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using WeldeMex;
using WeldeMex.UI;
using Xunit;

namespace Tests
{
	public class NavigationTests
	{
		static UIRemoteNavigationManager Nav => UIRemoteNavigationManager.I;

		static JToken Sync(Play play, int device) => play.SentTo(device).Last(m => (string)m["action"] == "sync")["value"];

		/// <summary>After the first phone left, phone 3 is connection 1 but player index 2: its
		/// events carry 2; only the main phone (2) moves pages, modes, arenas and settings.</summary>
		[Fact]
		public void PhoneActionsReachMenusWithPlayerIndices()
		{
			Play play = new Play().ToMainMenu(3).Do("disconnect 1");
			var got = new List<string>();
			Nav.OnPlayerReadyToggle += p => got.Add("ready " + p);
			Nav.OnChangeFighter += (p, d) => got.Add("fighter " + p + " " + d);
			Nav.OnChangeTeam += (p, t) => got.Add("team " + p + " " + t);
			Nav.OnChangeArena += d => got.Add("arena " + d);
			Nav.OnChangeSetting += s => got.Add("setting " + s);
			Nav.OnChangeGameMode += m => got.Add("mode " + m.codeName);
			play.Send(3, "player_ready").Send(3, "change_fighter", "-1").Send(3, "change_team", "1")
				.Send(3, "change_arena", "1").Send(3, "change_mode", "Lives").Send(3, "change_page", "Settings")
				.Send(2, "change_arena", "1").Send(2, "change_setting", "Music").Send(2, "change_mode", "Lives").Send(2, "change_page", "Settings").Do("wait 1");
			Assert.Equal(new[] { "ready 2", "fighter 2 -1", "team 2 Two", "arena 1", "setting Music", "mode Lives" }, got);
			Assert.Equal("Lives", GameController.I.MatchConfig.gmConfig.codeName);
			Assert.Equal("page:Settings", play.ActionsTo(3).Last(a => a.StartsWith("page:")));
			Assert.False((bool)Sync(play, 3)["music"]);
			play.Send(2, "change_page", "Back").Do("wait 1");
			Assert.Equal("page:Home", play.ActionsTo(3).Last(a => a.StartsWith("page:")));
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}

		/// <summary>Sends go to the phone now holding the player, names come from each player's
		/// own phone (also when two have left), and the results page makes joining phones wait.</summary>
		[Fact]
		public void PlayerNumbersToConnections()
		{
			Play play = new Play().ToMainMenu(3).Do("disconnect 1");
			Nav.SendSelectCharacter(PlayerNumber.Three, 4);
			Nav.SendSelectTeam(PlayerNumber.Two, TeamNumber.Two);
			Nav.SendPlayerReady(PlayerNumber.Three, true);
			Nav.SendElementPremium(PlayerNumber.Two);
			Assert.Equal(4, (int)Sync(play, 3)["fighterIndex"]);
			Assert.True((bool)Sync(play, 3)["ready"]);
			Assert.Equal(1, (int)Sync(play, 2)["teamIndex"]);
			Assert.Equal("element_premium", play.ActionsTo(2).Last());
			Nav.SendSelectTeam(PlayerNumber.Two, TeamNumber.NONE);
			Assert.Equal(-1, (int)Sync(play, 2)["teamIndex"]);

			play.Do("disconnect 2");
			Assert.Equal(new[] { "P1", "P2", "P3" }, new[] { PlayerNumber.One, PlayerNumber.Two, PlayerNumber.Three }.Select(Nav.GetPlayerName));

			Nav.SendChangeMenu(UIMenuType.EndMatch);
			play.Do("connect 4 P4");
			Assert.Equal("page:PlayAgain", play.ActionsTo(3).Last(a => a.StartsWith("page:")));
			Assert.Equal("WaitForEnd", (string)play.SentTo(4).Last()["value"]["section"]);
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
	}
}
