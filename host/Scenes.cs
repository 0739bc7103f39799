// The scenes, in build order, as builders that make what the Unity scene files hold: the menu
// scene (the kept game controller with its managers and the phones' bridge, and the menus), then
// one scene per arena and the test arena (the match's controller, camera and canvases, and a game
// controller for a start straight from that scene). The arena's own content is a Resources prefab
// (see Data).
using System.Collections.Generic;
using NDream.AirConsole;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WeldeMex;
using WeldeMex.Air;
using WeldeMex.UI;
using AndroidTV;
using static Host.Build;

namespace Host
{
	/// <summary>
	/// Each builder here runs when SceneManager loads the scene registered under its name, and
	/// fills that scene with fresh objects. The objects hold references to the shared assets that
	/// Data built, such as Data.Unlock, Data.Match and Data.CharIcon.
	/// </summary>
	static class Scenes
	{
		/// <summary>
		/// Reads Data.Unlock, so Data.Register must run first; GameHost.Boot calls Data.Register
		/// and then Scenes.Register on every boot. Boot then loads "MenuScene" unless it is given
		/// another name.
		/// </summary>
		public static void Register()
		{
			SceneManager.RegisterScene("MenuScene", Menu);
			foreach (ArenaConfig arena in Data.Unlock.AllArenas)
				SceneManager.RegisterScene("Map_" + arena.ArenaPath, () => Match(arena));
			// The test scene reuses the first arena (Temple Yard), with the same arena content and
			// match setup as its "Map_" scene.
			SceneManager.RegisterScene("Map_Loc1_Test", () => Match(Data.Unlock.AllArenas[0]));
		}

		/// <summary>The game controller and the managers it looks for among its children. Only the
		/// menu's talks to the phones; an arena scene's uses the keyboard when started directly.</summary>
		static void Controller(MatchConfig config, bool menu)
		{
			// The GameController is a root object given the UnlockData; every manager below is
			// created as its child.
			Transform gc = Go("GameController").Add<GameController>(g => g.UnlockData = Data.Unlock).transform;
			Go("InputManager", gc).Add<InputManager>();
			Go("ConnectionsManager", gc).Add<ConnectionsManager>();
			Go("ArenaManager", gc).Add<ArenaManager>();
			Go("SFXManager", gc).Add<SFXManager>();
			GameObject music = Go("MusicManager", gc);
			music.Add<AudioSource>(s => s.loop = true);
			music.Add<MusicManager>(m => m.menuMusic = Data.MenuMusic);
			Go("VFXManager", gc).Add<VFXManager>();
			Go("MaterialsManager", gc).Add<MaterialsManager>();
			// Data.Colors fits Action<PlayersManager>, so it runs as the init and sets the private
			// player, disconnected and team colour fields by reflection.
			Go("PlayersManager", gc).Add<PlayersManager>(Data.Colors);
			// In the menu this config has no debug players and no auto restart. In an arena scene
			// it has two keyboard players and restarts its match.
			Go("MatchConfigManager", gc).Add<MatchConfigManager>(m => m.matchConfig = config);
			GameObject phones = Go("AirConsole", gc);
			phones.Add<AirConsole>();
			// Only the menu's AirConsole object gets the messages manager, so an arena scene
			// started directly exchanges no phone messages through it.
			if (menu) phones.Add<AirConsoleMessagesManager>();
			GameObject tv = Go("AndroidTV", gc);
			// The hide panel is a UI object with its own Canvas, a full Image and the localized
			// "UI-Connecting" text. AndroidTVManager receives it as hidePanelGO.
			GameObject panel = Go("HidePanel", tv.transform, ui: true);
			panel.Add<Canvas>();
			panel.Add<Image>();
			Loc("UI-Connecting", panel.transform);
			tv.Add<AndroidTVManager>(t => t.hidePanelGO = panel);
		}

		#region Menu
		static void Menu()
		{
			// The menu's config points at the first arena and starts with no players. The true
			// flag adds the phone messages manager.
			Controller(Data.Config(Data.Unlock.AllArenas[0], false), true);
			GameObject ui = Go("UI", ui: true);
			ui.Add<Canvas>();
			ui.Add<CanvasScaler>(s => s.referenceResolution = new Vector2(1920, 1080));
			// The UI starts on the logo page; every page below is created inactive by Page.
			ui.Add<UIManager>(m => m.startMenuType = UIMenuType.Logo);
			ui.Add<UIRemoteNavigationManager>();
			ui.Add<MenuSfxHandler>();
			Transform t = ui.transform;

			Page<UILogoScreen>(t, UIMenuType.Logo);

			UISplashScreenMenu splash = Page<UISplashScreenMenu>(t, UIMenuType.SplashScreen);
			// The splash page holds a LoadingBar rect with a Slider and a Next rect holding the
			// Continue button.
			splash.loadingBarUI = Rt("LoadingBar", splash);
			splash.slider = splash.loadingBarUI.Add<Slider>();
			splash.nextUI = Rt("Next", splash);
			MenuBtn("Splash-Continue", splash.nextUI, UIMenuActionType.Continue);

			UIMenu main = Page<UIMenu>(t, UIMenuType.MainMenu);
			main.Add<UIMainMenu>();
			// One button per game mode: the four modes give Mode-Score, Mode-Teams, Mode-Time and
			// Mode-Lives. Each name is used both as the object name and as the label key.
			foreach (GameModeConfig mode in Data.Unlock.AllGameModes)
				Btn<UIChooseGameMode>("Mode-" + mode.codeName, main, "Mode-" + mode.codeName, b => b.mode = mode);
			Btn<UIShowMenuButton>("Main-Settings", main, "Button-Settings", b => b.menuType = UIMenuType.Settings);
			MenuBtn("Main-Play", main, UIMenuActionType.Continue);

			UIMenu settings = Page<UIMenu>(t, UIMenuType.Settings);
			// The icon Img is parented to the toggle's object, because Img takes the parent from
			// the component it is given.
			Switch("Music", settings).Add<UIToggleMusic>(s => s.iconUI = Img("Icon", s));
			Switch("Sound", settings).Add<UIToggleSound>(s => s.iconUI = Img("Icon", s));
			MenuBtn("Settings-Back", settings, UIMenuActionType.Back);
			// Active in the scene, so its toggles hear phone settings from the start; UIManager
			// hides every menu at its Start.
			settings.gameObject.SetActive(true);

			// The location page holds the arena info panel: its name text, image, locked mark with
			// the "UI-Premium" text, and a UIPowerOrb entry given to it as uiOrbPrefab.
			UIMenu location = Page<UIMenu>(t, UIMenuType.LocationSelection);
			UIArenaInfo info = Ui("ArenaInfo", location).Add<UIArenaInfo>();
			info.Add<Animation>();
			info.onChangeAnimation = Data.Clip("ArenaChange");
			info.arenaNameUI = Tmp("ArenaName", info);
			info.arenaImage = Img("ArenaImage", info);
			info.lockedUI = Img("Locked", info);
			Loc("UI-Premium", info.lockedUI);
			info.uiOrbPrefab = Ui("Orb", info).Add<UIPowerOrb>();
			info.uiOrbPrefab.iconUI = Img("Icon", info.uiOrbPrefab);
			info.uiOrbPrefab.textUI = Tmp("Name", info.uiOrbPrefab);
			location.Add<UILocationSelectionArea>(a => a.arenaInfo = info);
			// The arena list: each slot sets itself up (name, path, lock mark) once the game is up.
			var slots = new List<UIArenaSlot>();
			// Every slot is a button named "Arena" with no label and no init, since Btn skips a
			// null init. Its Text label is added by the UIArenaSlot init.
			foreach (ArenaConfig arena in Data.Unlock.AllArenas)
				slots.Add(Btn<UIChooseArena>("Arena", location, null, null).Add<UIArenaSlot>(s => s.textUI = Ui("Label", s).Add<Text>()));
			// fill starts as null so the lambda can refer to itself when it unsubscribes.
			System.Action<Scene, LoadSceneMode> fill = null;
			SceneManager.sceneLoaded += fill = (scene, mode) =>
			{
				// The handler removes itself on the first sceneLoaded event, so it fills these
				// slots only once. Loading the menu again builds new slots and a new handler.
				SceneManager.sceneLoaded -= fill;
				// Slot i gets arena i. The counts match because both come from the same AllArenas
				// list.
				for (int i = 0; i < slots.Count; i++) slots[i].SetData(Data.Unlock.AllArenas[i]);
			};
			MenuBtn("Arenas-Back", location, UIMenuActionType.Back);
			MenuBtn("Arenas-Continue", location, UIMenuActionType.Continue);

			UIMenu teams = Page<UIMenu>(t, UIMenuType.TeamSelection);
			// A single team slot is built and handed to UITeamSelectionArea as uiTeamSlotPrefab.
			// It has a border, a number, an Occupied part with the player name, and a Ready text.
			UITeamSlot slot = Ui("TeamSlot", teams).Add<UITeamSlot>();
			slot.uiBorder = Img("Border", slot);
			slot.uiNumberText = Tmp("Number", slot);
			slot.uiSlotOccupied = Ui("Occupied", slot);
			slot.uiPlayerNameText = Tmp("PlayerName", slot.uiSlotOccupied.transform);
			slot.readyGo = Loc("UI-Ready", slot, "Ready").gameObject;
			teams.Add<UITeamSelectionArea>(a =>
			{
				a.uiTeamSlotPrefab = slot;
				// The team lists are ordered red then blue. Each gets a title whose key is its own
				// name, "Team-Red" or "Team-Blue".
				a.teamLists = new[] { Rt("Team-Red", teams), Rt("Team-Blue", teams) };
				foreach (RectTransform list in a.teamLists) Loc(list.name, list, "Name");
			});
			Warning(teams);
			// TeamNumber.One joins red and Two joins blue, matching the list order above and the
			// Red, Blue order of Data.Config's teamConfigs.
			Btn<UISelectTeamButton>("Join-Red", teams, "Button-JoinRed", b => b.teamNumber = TeamNumber.One);
			Btn<UISelectTeamButton>("Join-Blue", teams, "Button-JoinBlue", b => b.teamNumber = TeamNumber.Two);
			Btn<UIReadyPlayerButton>("Teams-Ready", teams, "Button-Ready", null);
			MenuBtn("Teams-Back", teams, UIMenuActionType.Back);
			MenuBtn("Teams-Continue", teams, UIMenuActionType.Continue);

			UIMenu fighters = Page<UIMenu>(t, UIMenuType.FighterSelection);
			// The character slot sits under a "Slots" rect and is handed to
			// UICharactersSelectionArea as charSelectionUIPrefab, together with the cursor.
			UICharacterSelectionSlot charSlot = Ui("CharSlot", Rt("Slots", fighters)).Add<UICharacterSelectionSlot>();
			charSlot.Add<Animation>();
			charSlot.onConfirmAnimation = Data.Clip("Confirm");
			charSlot.textUI = Tmp("CharName", charSlot);
			charSlot.selectionPotential = Img("Potential", charSlot).Add<UIColored>();
			charSlot.selectionDefined = Img("Defined", charSlot).Add<UIColored>();
			charSlot.charPortraitImage = Img("Portrait", charSlot);
			charSlot.charColoredUI = Colored("Art", charSlot);
			charSlot.lockedUI = Img("Locked", charSlot);
			Loc("UI-Premium", charSlot.lockedUI);
			charSlot.cursorPivotTr = Rt("Cursors", charSlot);
			charSlot.cursorPivotTr.Add<HorizontalLayoutGroup>();
			UICharacterSelectionPlayerCursor cursor = Ui("Cursor", fighters).Add<UICharacterSelectionPlayerCursor>();
			cursor.nameUI = Tmp("Name", cursor);
			cursor.iconUI = Img("Icon", cursor);
			cursor.fillUI = Img("Fill", cursor);
			fighters.Add<UICharactersSelectionArea>(a => { a.charSelectionUIPrefab = charSlot; a.playerCursorUIPrefab = cursor; });
			Warning(fighters);
			// The ready button here is a UIActionButton sending ActionChoice.PlayerReady, not the
			// UIReadyPlayerButton used on the teams page.
			Btn<UIActionButton>("Fighters-Ready", fighters, "Button-Ready", b => b.action = ActionChoice.PlayerReady);
			MenuBtn("Fighters-Back", fighters, UIMenuActionType.Back);

			// The PlayMatch page has no title, only UILoadArena.
			Page<UIMenu>(t, UIMenuType.PlayMatch, title: false).Add<UILoadArena>();

			UIMenu end = Page<UIMenu>(t, UIMenuType.EndMatch);
			UIEndGameResultsArea results = Ui("Results", end).Add<UIEndGameResultsArea>();
			results.winnerBgArea = Rt("WinnerBg", results);
			results.loserBgArea = Rt("LoserBg", results);
			results.winnerHeaderGo = Loc("UI-Winner", results).gameObject;
			results.loserHeaderGo = Loc("UI-Others", results).gameObject;
			results.drawHeaderLeftGo = Loc("UI-Draw", results, "DrawLeft").gameObject;
			results.drawHeaderRightGo = Loc("UI-Draw", results, "DrawRight").gameObject;
			// The results area gets two pivots, two draw headers (left and right) and separate
			// prefabs for the team list and the player slot.
			results.pivotsTr = new[] { Rt("Pivot1", results), Rt("Pivot2", results) };
			UIEndWinningPlayer winner = results.uiEndWinningPlayer = Ui("WinningPlayer", results).Add<UIEndWinningPlayer>();
			winner.uiCharacterPortrait = Img("Portrait", winner);
			winner.uiPlayerNameText = Tmp("PlayerName", winner);
			winner.uiCharacterNameText = Tmp("CharacterName", winner);
			winner.uiScoreValueText = Tmp("Score", winner);
			winner.uiColoredCharacter = Colored("Art", winner);
			results.losersList = Rt("Losers", results);
			results.teamListPrefab = Ui("TeamList", results).Add<UIEndTeamList>();
			results.teamListPrefab.teamScoreText = Tmp("TeamScore", results.teamListPrefab);
			UIEndPlayerSlot player = results.uiPlayerSlotPrefab = Ui("PlayerSlot", results).Add<UIEndPlayerSlot>();
			player.uiBorder = Img("Border", player);
			player.uiNumberText = Tmp("Number", player);
			player.uiPlayerNameText = Tmp("PlayerName", player);
			player.uiCharacterNameText = Tmp("CharacterName", player);
			player.uiScoreValueText = Tmp("Score", player);
			player.uiCharIconPivot = Rt("IconPivot", player);
			// End slots show a character through the shared CharIcon prefab from Data, which is
			// kept inactive.
			player.uiCharIconPrefab = Data.CharIcon;
			MenuBtn("End-Rematch", end, UIMenuActionType.Continue);
			MenuBtn("End-Home", end, UIMenuActionType.Home);

			// The moveset page is modal and serves as the pause screen, with resume, home and
			// controllers buttons.
			UIMenu moveset = Page<UIMenu>(t, UIMenuType.Moveset, modal: true);
			UIMoveset move = Ui("Move", moveset).Add<UIMoveset>();
			move.moveNameUI = Tmp("Name", move);
			move.standardMoveTextUI = Tmp("Button", move);
			move.standadMoveArrowUI = Img("Arrow", move);
			move.plusGO = Ui("Plus", move);
			// The classic-controls group is created inactive and holds the alternative button text
			// and arrow.
			GameObject classic = Ui("ClassicControls", move, false);
			move.oldschoolMoveTextUI = Tmp("Button", classic.transform);
			move.oldschoolMoveArrowUI = Img("Arrow", classic.transform);
			moveset.Add<UIPauseInstructionsArea>(a =>
			{
				a.movesetUIPrefab = move;
				// Data builds every character's ActorConfig from the same moves array, so the
				// first character's config lists the same attacks.
				a.actorConfig = Data.Unlock.AllCharacters[0].actorConfig;
				a.groundMovesGroup = Rt("GroundMoves", moveset);
				a.aerialMovesGroup = Rt("AirMoves", moveset);
				Loc("UI-GroundMoves", a.groundMovesGroup, "Name");
				Loc("UI-AirMoves", a.aerialMovesGroup, "Name");
			});
			Reminders(moveset);
			MenuBtn("Pause-Resume", moveset, UIMenuActionType.Resume);
			MenuBtn("Pause-Home", moveset, UIMenuActionType.Home);
			Btn<UIShowMenuButton>("Pause-Controllers", moveset, "Button-Controllers", b => b.menuType = UIMenuType.Controllers);

			UIMenu controllers = Page<UIMenu>(t, UIMenuType.Controllers, modal: true);
			Loc("UI-ControllersHelp", controllers);
			Reminders(controllers);
			MenuBtn("Controllers-Continue", controllers, UIMenuActionType.Continue);
			Btn<UICloseModalButton>("Controllers-Close", controllers, "Button-Close", null);

			// The Loading page is modal and holds only its title and the "UI-LoadingMatch" text.
			Loc("UI-LoadingMatch", Page<UIMenu>(t, UIMenuType.Loading, modal: true));
		}

		/// <summary>A menu screen, hidden until the UIManager shows it, with its title.</summary>
		static T Page<T>(Transform ui, UIMenuType type, bool modal = false, bool title = true) where T : UIMenu
		{
			// The page object is named after its menu type, is a UI node, and starts inactive.
			// Type and IsModal are set in the init; the Settings page, for example, gets the title
			// key "Menu-Settings".
			T page = Go(type.ToString(), ui, true, false).Add<T>(m => { m.Type = type; m.IsModal = modal; });
			if (title) Loc("Menu-" + type, page, "Title");
			return page;
		}

		static Toggle Switch(string name, Component parent)
		{
			// Switches start on. Their label key is "Setting-" plus the name, for example
			// "Setting-Music".
			Toggle toggle = Ui(name, parent).Add<Toggle>(s => s.isOn = true);
			Loc("Setting-" + name, toggle, "Label");
			return toggle;
		}

		static void Warning(Component parent)
		{
			TextMeshProUGUI text = Tmp("Warning", parent);
			// The warning component is given the text it sits beside as its textUI.
			text.Add<UIEnoughPlayersWarningText>(w => w.textUI = text);
		}

		static void Reminders(Component page)
		{
			RectTransform box = Rt("Reminders", page);
			// The three reminder texts are children of the Reminders rect and are handed to
			// UIPauseReminders as GameObjects.
			box.Add<UIPauseReminders>(r =>
			{
				r.homeReminder = Loc("UI-ReminderHome", box).gameObject;
				r.resumeReminder = Loc("UI-ReminderResume", box).gameObject;
				r.continueReminder = Loc("UI-ReminderContinue", box).gameObject;
			});
		}
		#endregion

		#region Arena
		/// <summary>An arena scene: the canvas of the match (countdown, clock, winner banner, their
		/// sounds, the debug overlays off) and the overlay the match hides while paused or loading
		/// (players' panels, head tags, edge cursors, team scores, kill notices, match end).</summary>
		static void Match(ArenaConfig arena)
		{
			// The true flag gives this config two keyboard players, team numbers One and Two, with
			// the first two characters and auto restart. The false flag leaves out the phone
			// messages manager.
			Controller(Data.Config(arena, true), false);
			// The match controller comes first: the camera hooks onto it as it wakes.
			Object.Instantiate(Data.Match).name = "MatchController";
			GameObject camera = Go("Game_Camera");
			// The camera sits at z -10, in front of the z = 0 plane where Build.Go places every
			// arena object.
			camera.transform.position = new Vector3(0, 0, -10);
			camera.Add<Camera>();
			camera.Add<CameraController>(c => { c.xWorldPadding = 1; c.yWorldPadding = 1; });
			camera.Add<CameraShaker>();

			Transform canvas = Go("Game_Canvas", ui: true).transform;
			canvas.Add<Canvas>();
			UICountdown countdown = Ui("Countdown", canvas).Add<UICountdown>();
			countdown.images = new Image[4];
			for (int i = 0; i < 4; i++)
			{
				// Index 0 is named "Countdown-Go" and indices 1 to 3 are named "Countdown-1" to
				// "Countdown-3". Each image gets its own Animation.
				countdown.images[i] = Img("Countdown-" + (i == 0 ? "Go" : i.ToString()), countdown);
				countdown.images[i].Add<Animation>();
			}
			Ui("Sounds", canvas).Add<UISfxHandler>(s => s.uiCountdown = countdown);
			UIMatchTime time = Ui("MatchTime", canvas).Add<UIMatchTime>();
			time.timeTextUI = Tmp("Time", time);
			time.overtimeImage = Img("Overtime", time);
			Loc("UI-Overtime", time.overtimeImage);
			TextMeshProUGUI win = Tmp("WinState", canvas);
			win.Add<UIWinState>(w => w.winTextUI = win);
			// The Debug group is created inactive, so the actor and attack debugger texts under it
			// start hidden.
			GameObject debug = Ui("Debug", canvas, false);
			Text actorText = Ui("ActorDebugger", debug.transform).Add<Text>();
			actorText.Add<ActorDebugger>(d => d.uiText = actorText);
			Text attackText = Ui("AttackDebugger", debug.transform).Add<Text>();
			attackText.Add<AttackDebuggerUI>(d => d.uiText = attackText);

			GameObject overlay = Go("Game_Canvas_Overlay", ui: true);
			overlay.Add<Canvas>();
			overlay.Add<CanvasScaler>(s => s.referenceResolution = new Vector2(1920, 1080));
			RectTransform header = Rt("Header", overlay.transform);
			UIMatchPlay play = Ui("MatchPlay", header).Add<UIMatchPlay>();
			play.statesList_FFA = Rt("States", play);
			// The team state lists are ordered red then blue, like the team states and team lists
			// in the menu.
			play.statesList_teams = new[] { Rt("States-Red", play), Rt("States-Blue", play) };
			play.teamState1 = TeamState("Team-Red", play);
			play.teamState2 = TeamState("Team-Blue", play);
			UIActorState state = play.stateUiPrefab = Ui("PlayerState", play).Add<UIActorState>();
			state.Add<Animation>();
			state.onHurtClip = Data.Clip("Hurt");
			state.onDeathClip = Data.Clip("Death");
			state.onScoreClip = Data.Clip("Score");
			// The ranges are listed in ascending fromValue order: 0 white, 50 yellow, 100 orange,
			// 150 red.
			state.colorRanges = new[] { Range(0, Color.white), Range(50, Color.yellow), Range(100, new Color(1f, 0.5f, 0f)), Range(150, Color.red) };
			state.coloredBG = Img("Background", state).Add<UIColored>();
			state.charUIPivot = Rt("IconPivot", state);
			state.charIconPrefab = Data.CharIcon;
			state.playerNameTextUI = Tmp("PlayerName", state);
			state.damageTextUI = Tmp("Damage", state);
			state.livesTextUI = Tmp("Lives", state);
			state.scoreTextUI = Tmp("Score", state);
			state.winnerUI = Img("Leader", state);
			UIActorCursor cursor = play.cursorUiPrefab = Ui("Cursor", play).Add<UIActorCursor>();
			// The cursor's Image is on the cursor object itself, not on a child.
			cursor.image = cursor.Add<Image>();
			UIActorHead head = play.headUiPrefab = Ui("Head", play).Add<UIActorHead>();
			head.image = Img("Tag", head);
			head.playerNameUI = Tmp("Name", head);

			UIKillersArea killers = Ui("Killers", header).Add<UIKillersArea>();
			UIKiller killer = killers.killerPrefab = Ui("Killer", killers).Add<UIKiller>();
			killer.textUI = Tmp("Text", killer);
			killer.killerPivot = Rt("KillerIcon", killer);
			killer.victimPivot = Rt("VictimIcon", killer);
			killer.charIconPrefab = Data.CharIcon;
			// The match end object holds the "UI-MatchOver" text as a child.
			Loc("UI-MatchOver", Ui("MatchEnd", header).Add<UIMatchEnd>());
		}

		static UITeamState TeamState(string name, Component parent)
		{
			UITeamState team = Ui(name, parent).Add<UITeamState>();
			// The team name is also its title key, so "Team-Red" and "Team-Blue" use the same keys
			// as the menu's team lists.
			Loc(name, team, "Name");
			team.scoreTextUI = Tmp("Score", team);
			team.winnerUI = Img("Leader", team);
			return team;
		}

		static UIActorState.ColorRange Range(int from, Color color) => new UIActorState.ColorRange { fromValue = from, color = color };
		#endregion
	}
}
