using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	public class HostTests
	{
		/// <summary>The README's example, line by line as the host's start runs it: two phones
		/// join, walk the menus and fight.</summary>
		[Fact]
		public void ExampleReachesAStartedMatchWhereAHitLands()
		{
			string dir = System.AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "host", "example.txt"))) dir = Path.GetDirectoryName(dir);
			var play = new Play();
			foreach (string line in File.ReadAllLines(Path.Combine(dir, "host", "example.txt")).Select(l => l.Trim()))
				if (line.Length > 0 && !line.StartsWith("#")) play.Do(line);

			Assert.Equal(new[] { "page:SplashScreen", "page:InitialPage", "page:Home", "page:LocationSelection", "page:FighterSelection" },
				play.ActionsTo(2).Where(a => a.StartsWith("page:")).Take(5));
			Assert.Contains("start_match", play.ActionsTo(2));
			string screen = play.Screen();
			Assert.Matches(@"PlayerName: Bob\s+Damage: [1-9]", screen);
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
	}
}
