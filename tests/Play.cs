// Test support: drives the game through the host's protocol lines and engine loop, as a user's
// run does, and reads back what the phones were sent and what the TV shows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class Play
	{
		public readonly StringWriter Out = new StringWriter();

		public Play(string scene = "MenuScene")
		{
			GameHost.Boot(scene);
		}

		/// <summary>Protocol lines, one frame after each, as the host's start runs them.</summary>
		public Play Do(params string[] lines)
		{
			foreach (string line in lines)
			{
				GameHost.Execute(line, Out);
				Engine.Frame();
			}
			return this;
		}

		public Play Send(int device, string action, string value = null)
		{
			var message = new JObject { ["action"] = action };
			if (value != null) message["value"] = value;
			return Do("send " + device + " " + message.ToString(Newtonsoft.Json.Formatting.None));
		}

		/// <summary>Every message sent to that phone so far, oldest first.</summary>
		public List<JObject> SentTo(int device)
		{
			string prefix = "-> " + device + " ";
			return Out.ToString().Split('\n').Where(l => l.StartsWith(prefix))
				.Select(l => JObject.Parse(l.Substring(prefix.Length))).ToList();
		}

		/// <summary>The actions sent to that phone so far, with the page for page changes.</summary>
		public List<string> ActionsTo(int device)
		{
			return SentTo(device).Select(m => (string)m["action"] == "page_changed"
				? "page:" + m["value"]["page"] : (string)m["action"]).ToList();
		}

		/// <summary>The TV's texts now, one "object: text" a line.</summary>
		public string Screen()
		{
			var writer = new StringWriter();
			GameHost.Execute("screen", writer);
			return writer.ToString();
		}

		/// <summary>Phones 1..count join and the menus are walked to the main menu.</summary>
		public Play ToMainMenu(int count)
		{
			for (int i = 1; i <= count; i++) Do("connect " + i + " P" + i);
			Do("wait 8");
			return Send(1, "change_page", "Continue").Do("wait 1");
		}

		/// <summary>From the main menu: a mode without teams, the first arena, fighters 0,1,2..,
		/// all ready, then the first match past the controllers screen and the given seconds of its
		/// start (the countdown lasts five).</summary>
		public Play ToMatch(int count, string mode = "Score", float seconds = 5)
		{
			ToMainMenu(count).Send(1, "change_mode", mode).Send(1, "change_page", "Continue").Do("wait 1");
			Send(1, "change_page", "Continue").Do("wait 1");
			for (int i = 1; i <= count; i++) Send(i, "change_fighter", (i - 1).ToString());
			for (int i = 1; i <= count; i++) Send(i, "player_ready");
			Do("wait 2");
			return Send(1, "change_page", "Continue").Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static string Pad(int device, bool left = false, bool right = false, bool up = false, bool down = false, bool attack = false, bool jump = false)
		{
			string dir = "{\"left\":" + B(left) + ",\"right\":" + B(right) + ",\"up\":" + B(up) + ",\"down\":" + B(down) + ",\"touch\":" + B(left || right || up || down) + "}";
			return "send " + device + " {\"element\":\"DpadMove_1\",\"data\":{\"value\":{\"DpadMove_1\":[" + dir + "],\"ButtonAttack_1\":[" + B(attack) + "],\"ButtonJump_1\":[" + B(jump) + "]}}}";
		}

		static string B(bool b) => b ? "true" : "false";
	}
}
