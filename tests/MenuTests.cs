// The menus driven from the phones (pages, game mode, settings) and from the on-screen
// buttons, and UIManager's rules for back/continue targets and modals.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WeldeMex;
using WeldeMex.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test builds a new Play, drives it with phone messages, waits and clicks, and then reads
	/// the menu state through the helpers below. The "wait 1" after a page change gives the menu
	/// transition time to finish before Shown is read.
	/// </summary>
	public class MenuTests
	{
		/// <summary>The non-modal menus on the TV, and the modal one if any, after the transitions.</summary>
		static string Shown() => string.Join(",", UIManager.I.Menus.Where(m => m.gameObject.activeSelf).Select(m => m.Type));

		/// <summary>
		/// Last with a predicate throws when no action starting with "page:" has reached that
		/// device, so call this only after at least one page was sent to it.
		/// </summary>
		static string LastPage(Play play, int device) => play.ActionsTo(device).Last(a => a.StartsWith("page:"));

		/// <summary>A setting's flag in the last sync that phone got.</summary>
		static bool Synced(Play play, int device, string flag) => (bool)play.SentTo(device).Last(m => (string)m["action"] == "sync")["value"][flag];

		/// <summary>The lines game code logged as errors while act ran.</summary>
		static string Errors(Action act)
		{
			// Console.Error is swapped for a StringWriter, so only what is written while act runs
			// is captured.
			TextWriter old = Console.Error;
			var log = new StringWriter();
			Console.SetError(log);
			// The finally puts the old writer back even if act throws; otherwise later error
			// output would keep going into this local log.
			try { act(); } finally { Console.SetError(old); }
			// Only lines starting with "Error: " are kept, joined with "\n". An act that logs none
			// gives "", and ScreensWithoutATargetStayPut compares against that.
			return string.Join("\n", log.ToString().Split('\n').Where(l => l.StartsWith("Error: ")));
		}

		/// <summary>
		/// The UIManager's own source is the one the confirm clip plays on after a mode change.
		/// </summary>
		static AudioSource MenuSound => UIManager.I.GetComponent<AudioSource>();

		static AudioSource Music => GameController.I.MusicManager.GetComponent<AudioSource>();

		/// <summary>
		/// Single throws unless exactly one T exists under UIManager. Passing true includes
		/// inactive objects, so the settings screen need not be showing.
		/// </summary>
		static T Setting<T>() where T : Component => UIManager.I.GetComponentsInChildren<T>(true).Single();

		/// <summary>
		/// Reads the on-screen Toggle on the same object as that setting component.
		/// </summary>
		static bool On<T>() where T : Component => Setting<T>().GetComponent<Toggle>().isOn;

		/// <summary>Whether a sound effect starts now (the SFX mutes).</summary>
		static bool SfxPlays()
		{
			// A throwaway source with a 1000-sample clip at 1000 Hz, one second of sound, so it
			// would still be playing when checked right after the call.
			var source = new GameObject("Probe").AddComponent<AudioSource>();
			source.clip = AudioClip.Create("Probe", 1000, 1, 1000, false);
			// Whether isPlaying is true straight after PlaySFX is what the tests treat as effects
			// being on or muted.
			GameController.I.SFXManager.PlaySFX(source);
			return source.isPlaying;
		}

		[Fact]
		public void MenusFollowTheMainPhone()
		{
			var play = new Play();
			// Ann connects first and acts as the main phone. After 2.5 s the Logo is still the
			// only menu showing.
			play.Do("connect 1 Ann", "connect 2 Bob", "wait 2.5");
			Assert.Equal("Logo", Shown());
			play.Do("wait 6");
			Assert.Equal(new[] { "page:SplashScreen", "page:InitialPage" }, play.ActionsTo(2).Where(a => a.StartsWith("page:")));
			// The one slider under UIManager starts at 1.
			Assert.Equal(1f, Setting<Slider>().value);

			play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("MainMenu", Shown());
			Assert.Equal("page:Home", LastPage(play, 2));
			play.Send(1, "change_mode", "Lives");
			Assert.Equal("Lives", GameController.I.MatchConfig.gmConfig.codeName);
			Assert.True(MenuSound.isPlaying);
			Assert.Equal("Custom-UI-Confirm", MenuSound.clip.name);

			play.Send(1, "change_page", "Settings").Do("wait 1");
			Assert.Equal("Settings", Shown());
			// One Music change disables the music source, unticks the toggle and syncs music false
			// to phone 2 as well.
			play.Send(1, "change_setting", "Music");
			Assert.False(Music.enabled);
			Assert.False(On<UIToggleMusic>());
			Assert.False(Synced(play, 2, "music"));
			// A second Music change turns music back on; a single Sound change mutes effects.
			play.Send(1, "change_setting", "Music").Send(1, "change_setting", "Sound");
			Assert.True(Music.enabled);
			Assert.False(SfxPlays());
			Assert.True(Synced(play, 2, "music"));
			Assert.False(Synced(play, 2, "sound"));
			play.Send(1, "change_page", "Back").Do("wait 1");
			Assert.Equal("MainMenu", Shown());

			// MainMenu has no Back target, so the error is logged and the screen stays.
			Assert.Equal("Error: Cannot Back from MainMenu", Errors(() => play.Send(1, "change_page", "Back").Do("wait 1")));
			Assert.Equal("MainMenu", Shown());
			play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("LocationSelection", Shown());
			Assert.Equal("page:LocationSelection", LastPage(play, 1));
			Assert.Empty(Engine.Exceptions);
		}

		[Theory]
		[InlineData("Score", "FighterSelection", "LocationSelection")]
		[InlineData("Teams", "TeamSelection", "TeamSelection")]
		public void ArenaAndFighterTargetsFollowTheTeams(string mode, string afterArena, string beforeFighters)
		{
			var play = new Play().ToMainMenu(2).Send(1, "change_mode", mode).Send(1, "change_page", "Continue").Do("wait 1");
			play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal(afterArena, Shown());
			// In Teams the arena screen leads to team selection, which needs one more Continue to
			// reach fighters. The Back from fighters then returns there.
			if (mode == "Teams") play.Send(1, "change_page", "Continue").Do("wait 1");
			Assert.Equal("FighterSelection", Shown());
			play.Send(1, "change_page", "Back").Do("wait 1");
			Assert.Equal(beforeFighters, Shown());
			Assert.Equal("page:" + beforeFighters, LastPage(play, 2));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ScreensWithoutATargetStayPut()
		{
			var play = new Play().Do("connect 1 Ann");
			// Back is sent before any wait, while the Logo is showing.
			Assert.Equal("Error: Cannot Back from Logo", Errors(() => play.Send(1, "change_page", "Back")));
			// Continue during the Logo changes nothing: it is still showing at 2 s and gives way
			// to the splash by 3.5 s.
			play.Send(1, "change_page", "Continue").Do("wait 2");
			Assert.Equal("Logo", Shown());
			play.Do("wait 1.5");
			Assert.Equal("SplashScreen", Shown());
			Assert.Equal("Error: Cannot Back from SplashScreen", Errors(() => play.Send(1, "change_page", "Back").Do("wait 1")));
			Assert.Equal("SplashScreen", Shown());
			play.Send(1, "change_page", "Continue").Do("wait 1").Send(1, "change_page", "Settings").Do("wait 1");
			// Continue on Settings logs no error, yet the screen stays on Settings.
			Assert.Equal("", Errors(() => play.Send(1, "change_page", "Continue").Do("wait 1")));
			Assert.Equal("Settings", Shown());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ModalsOpenOverTheMenuAndCloseFirst()
		{
			var play = new Play().ToMainMenu(2).Send(1, "change_page", "Moveset").Do("wait 1");
			// A modal shows over MainMenu, so Shown lists both; opening Controllers replaces
			// Moveset.
			Assert.Equal("MainMenu,Moveset", Shown());
			play.Send(1, "change_page", "Controllers").Do("wait 1");
			Assert.Equal("MainMenu,Controllers", Shown());
			play.Do("click Controllers-Close");
			Assert.Equal("MainMenu", Shown());
			play.Send(1, "change_page", "Controllers").Do("wait 1").Send(1, "change_page", "Settings").Do("wait 1");
			Assert.Equal("Settings", Shown());
			// A single Back from Controllers opened over Settings ends on MainMenu.
			play.Send(1, "change_page", "Controllers").Do("wait 1").Send(1, "change_page", "Back").Do("wait 1");
			Assert.Equal("MainMenu", Shown());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void OnlyTheMainPhoneChangesSettings()
		{
			// From the main menu: the settings screen need not have been shown.
			var play = new Play().ToMainMenu(2);
			// The count of messages to phone 2 is taken first, so unchanged counts show its
			// setting changes caused no sync at all.
			int sent = play.SentTo(2).Count;
			play.Send(2, "change_setting", "Music").Send(2, "change_setting", "Sound");
			Assert.Equal(sent, play.SentTo(2).Count);
			Assert.True(Music.enabled && On<UIToggleMusic>() && On<UIToggleSound>() && SfxPlays());
			play.Send(1, "change_setting", "Sound");
			// A change from the main phone mutes effects and is synced as false to both phones.
			Assert.False(On<UIToggleSound>() || SfxPlays() || Synced(play, 1, "sound") || Synced(play, 2, "sound"));
			play.Send(1, "change_setting", "Sound");
			Assert.True(On<UIToggleSound>() && SfxPlays() && Synced(play, 2, "sound"));
			Assert.True(Music.enabled && Synced(play, 2, "music"));
		}

		[Fact]
		public void OnScreenButtonsAndTogglesDoAsThePhone()
		{
			var play = new Play().ToMainMenu(2).Do("click Mode-Time");
			Assert.Equal("Time", GameController.I.MatchConfig.gmConfig.codeName);
			play.Do("click Main-Settings", "wait 1", "click Music", "click Sound");
			Assert.Equal("page:Settings", LastPage(play, 2));
			Assert.False(Music.enabled || SfxPlays());
			play.Do("click Music", "click Sound", "click Settings-Back", "wait 1");
			Assert.True(Music.enabled && SfxPlays());
			Assert.Equal("MainMenu", Shown());
			play.Do("click Main-Play", "wait 1", "click Arenas-Continue", "wait 1", "click Fighters-Ready");
			Assert.Equal("FighterSelection", Shown());
			// The last message to phone 1 after Fighters-Ready carries ready true.
			Assert.True((bool)play.SentTo(1).Last()["value"]["ready"]);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void DebugFlagsStartWithMusicAndSoundsOff()
		{
			new Play();
			Assert.True(Music.enabled && SfxPlays());
			GameController.I.disableMusic = GameController.I.disableSoundEffects = true;
			// Start is sent again so GameController rereads the two flags set just above.
			// DontRequireReceiver keeps SendMessage quiet if no receiver exists.
			GameController.I.gameObject.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
			Assert.False(Music.enabled || SfxPlays());
		}
	}
}
