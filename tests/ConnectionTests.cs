// Phones join, leave and come back: the run through the host, then the index rules
// AirConsoleMessagesManager and ConnectionsManager rest on.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WeldeMex;
using WeldeMex.UI;
using Xunit;

namespace Tests
{
	public class ConnectionTests
	{
		static ConnectionsManager Connections => GameController.I.ConnectionsManager;

		static PlayerConfig Device(int device) => Connections.GetPlayerConfigByDeviceID(device);

		static JToken Last(Play play, int device, string action) => play.SentTo(device).Last(m => (string)m["action"] == action)["value"];

		[Fact]
		public void PhonesJoinLeaveAndComeBack()
		{
			Play play = new Play().ToMatch(2);
			Assert.Equal(1, (int)Last(play, 2, "connection_successful")["playerIndex"]);
			Assert.Equal("P1", (string)Last(play, 2, "sync")["mainName"]);
			Assert.Contains("PlayerName: P2", play.Screen());

			// a phone joining during the match waits for its end
			play.Do("connect 3 P3");
			Assert.Equal("WaitForEnd", (string)Last(play, 3, "connection_successful")["section"]);
			Assert.Equal(3, (int)Last(play, 1, "sync")["numPlayers"]);
			Assert.DoesNotContain("P3", play.Screen());
			Assert.Equal(2, ActorsController.I.NPlayingActors);

			// the main phone leaves: the next one becomes main, the record stays
			PlayerConfig ann = Device(1);
			play.Do("disconnect 1");
			Assert.Equal(0, (int)Last(play, 2, "changed_player_index")["playerIndex"]);
			Assert.Same(Device(2), Connections.GetMainPlayerConfig());
			Assert.False(ann.IsConnected);

			// Home ends the wait
			play.Send(2, "change_page", "Home").Do("wait 3");
			Assert.Equal("page:Home", play.ActionsTo(3).Last(a => a.StartsWith("page:")));
			Assert.Equal(1, Device(3).ConnectionIndex);
			Assert.Contains(Device(3), Connections.GetAllPlayingPlayerConfigs());

			// the old record comes back with its new connection
			play.Do("connect 1 P1");
			Assert.Same(ann, Device(1));
			Assert.Equal(PlayerNumber.One, ann.PlayerNumber);
			Assert.Equal(2, (int)Last(play, 1, "connection_successful")["playerIndex"]);

			// a message with no action is ignored, whatever its value holds
			int sent = play.SentTo(2).Count;
			play.Do("send 2 {\"value\":{\"page\":\"Continue\"}}", "wait 1");
			Assert.Equal(sent, play.SentTo(2).Count);
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>Indices shift so the lowest active phone is 0, waiting phones hold -1, and a
		/// record holding the index a new phone gets is repaired from its own device.</summary>
		[Fact]
		public void IndexRefresh()
		{
			Play play = new Play().Do("connect 1 A", "connect 2 B");
			UIRemoteNavigationManager.I.SendChangeMenu(UIMenuType.PlayMatch);
			// AirConsole's order becomes 1, 3 (waiting), 2; then 1 leaves
			play.Do("connect 3 C", "disconnect 2", "connect 2 B", "disconnect 1");
			Assert.Equal(0, Device(2).ConnectionIndex);
			Assert.Equal(-1, Device(3).ConnectionIndex);
			Assert.Equal("WaitForEnd", (string)Last(play, 3, "changed_player_index")["section"]);
			// Still shifted, phone 1 comes back during the splash screen: the page reaches it.
			UIRemoteNavigationManager.I.SendChangeMenu(UIMenuType.SplashScreen);
			play.Do("connect 1 A");
			Assert.Equal("page:InitialPage", play.ActionsTo(1).Last(a => a.StartsWith("page:")));
			Assert.Equal(1, Device(1).ConnectionIndex);
			play.Do("disconnect 1");
			UIRemoteNavigationManager.I.SendChangeMenu(UIMenuType.MainMenu);
			Assert.Equal(0, Device(3).ConnectionIndex);
			Assert.Equal(1, Device(2).ConnectionIndex);

			// a slipped index, then a new phone is handed that same index
			Device(3).syncPlayer.currentConnectionIndex = 2;
			play.Do("connect 4 D");
			Assert.Equal(0, Device(3).ConnectionIndex);
			Assert.Equal(2, Device(4).ConnectionIndex);
			Assert.Same(Device(3), Connections.GetMainPlayerConfig());
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>At most MaxPlayers play; phones that left or wait don't take a place.</summary>
		[Fact]
		public void MaxPlayersPlay()
		{
			Play play = new Play();
			for (int i = 1; i <= 9; i++) play.Do("connect " + i + " P" + i);
			Assert.Equal(8, Connections.GetAllPlayingPlayerConfigs().Count());
			Assert.DoesNotContain(Device(9), Connections.GetAllPlayingPlayerConfigs());
			play.Do("disconnect 2");
			UIRemoteNavigationManager.I.SendChangeMenu(UIMenuType.PlayMatch);
			play.Do("connect 10 P10");
			Assert.Equal(Enumerable.Range(1, 9).Where(d => d != 2).Select(Device), Connections.GetAllPlayingPlayerConfigs());
			Assert.Empty(Engine.Exceptions);
		}
	}
}
