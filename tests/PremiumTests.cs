// Premium unlocks: a paid service, so only the test's own SetPremium makes a phone premium.
using System.Linq;
using NDream.AirConsole;
using WeldeMex;
using Xunit;

namespace Tests
{
	public class PremiumTests
	{
		[Fact]
		public void PremiumOnlyContentStaysLockedUntilAPhoneIsPremium()
		{
			var play = new Play().ToMainMenu(2).Send(1, "change_mode", "Score").Send(1, "change_page", "Continue").Do("wait 1");
			// the free arena; the premium-only fighter, marked until its phone is premium
			play.Send(1, "change_page", "Continue").Do("wait 1").Send(2, "change_fighter", "2");
			Assert.Contains("UI-Premium", play.Screen());
			AirConsole.instance.SetPremium(2);
			play.Do("wait 0.1");
			Assert.DoesNotContain("UI-Premium", play.Screen());
			play.Send(2, "player_ready");
			Assert.True((bool)play.SentTo(2).Last()["value"]["ready"]);
			// back to the arenas: the premium-only one is taken now
			play.Send(1, "change_page", "Back").Do("wait 1").Send(1, "change_arena", "1").Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal(2, play.ActionsTo(1).Count(a => a == "page:FighterSelection"));
			Assert.Equal("Harbor Docks", GameController.I.MatchConfig.arenaConfig.prettyName);
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
	}
}
