using System;
using System.Linq;
using System.Text;
using NDream.AirConsole;
using UnityEngine;
using WeldeMex.Air;

namespace WeldeMex.UI {
    /// <summary>
    /// Bridge between the phones and the menus. Phone actions and on-screen buttons come in through
    /// HandleMessageInMenu and go out as menu changes or events carrying player indices; the menu
    /// state goes to the phones through AirConsoleMessagesManager, with player numbers turned into
    /// connection indices (0 is the main phone).
    /// </summary>
    public class UIRemoteNavigationManager : MonoSingleton<UIRemoteNavigationManager> {
        public Action<int> OnPlayerReadyToggle;
        public Action<string> OnChangeSetting;
        public Action<GameModeConfig> OnChangeGameMode;
        public Action<int, TeamNumber> OnChangeTeam;
        public Action<int> OnChangeArena;
        public Action<int, int> OnChangeFighter;
        public Action OnPremiumEnabled;

        #region Initialisation
        /// <summary>
        /// Hooks the phones' menu messages and premium signal, and tells the phones every menu the
        /// UIManager shows. Called once, from the kept UIManager's Start.
        /// </summary>
        public void InitialiseUI() {
            AirConsoleMessagesManager.onMessageInMenu += this.HandleRemoteMessage;
            AirConsoleMessagesManager.onPremiumEnabled += this.HandlePremiumEnabled;
            MonoSingleton<UIManager>.I.onChangeMenu += this.SendChangeMenu;
        }

        private void OnDestroy() {
            AirConsoleMessagesManager.onMessageInMenu -= this.HandleRemoteMessage;
            AirConsoleMessagesManager.onPremiumEnabled -= this.HandlePremiumEnabled;
        }
        #endregion

        #region Phone to menus
        /// <summary>
        /// Phone actions are the ActionChoice names in lower case with underscores
        /// ("change_page"); any other action (match input) is not for the menus.
        /// </summary>
        private void HandleRemoteMessage(int connIndex, string action, string value) {
            foreach (ActionChoice choice in Enum.GetValues(typeof(ActionChoice))) {
                if (ActionChoiceToString(choice) == action) {
                    this.HandleMessageInMenu(connIndex, choice, value);
                    return;
                }
            }
        }

        private void HandlePremiumEnabled() {
            this.OnPremiumEnabled.Trigger();
        }

        /// <summary>
        /// Pages, game mode, arena and settings belong to the main phone (connection 0, which
        /// on-screen buttons also use); team, fighter and ready come from any playing phone.
        /// </summary>
        public void HandleMessageInMenu(int connIndex, ActionChoice action, string value) {
            switch (action) {
                case ActionChoice.ChangePage: {
                    if (connIndex == 0) {
                        this.ChangePage(value);
                    }
                    break;
                }
                case ActionChoice.ChangeMode: {
                    if (connIndex == 0) {
                        GameModeConfig gmConfig = MonoSingleton<GameController>.I.UnlockData.GetGameMode(value);
                        MonoSingleton<GameController>.I.MatchConfigManager.SelectGameMode(gmConfig);
                        this.OnChangeGameMode.Trigger(gmConfig);
                    }
                    break;
                }
                case ActionChoice.ChangeArena: {
                    if (connIndex == 0) {
                        this.OnChangeArena.Trigger(int.Parse(value));
                    }
                    break;
                }
                case ActionChoice.ChangeSetting: {
                    if (connIndex == 0) {
                        this.OnChangeSetting.Trigger(value);
                    }
                    break;
                }
                case ActionChoice.ChangeTeam: {
                    int plIndex = GetPlayingPlayerIndex(connIndex);
                    if (plIndex != -1) {
                        this.OnChangeTeam.Trigger(plIndex, PlayersManager.IndexToTeamNumber(int.Parse(value)));
                    }
                    break;
                }
                case ActionChoice.ChangeFighter: {
                    int plIndex = GetPlayingPlayerIndex(connIndex);
                    if (plIndex != -1) {
                        this.OnChangeFighter.Trigger(plIndex, int.Parse(value));
                    }
                    break;
                }
                case ActionChoice.PlayerReady: {
                    int plIndex = GetPlayingPlayerIndex(connIndex);
                    if (plIndex != -1) {
                        this.OnPlayerReadyToggle.Trigger(plIndex);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A menu action name performs the action; otherwise a page name shows that menu. Action
        /// names are tried first, so "Home" is the Home action (which quits a running match).
        /// </summary>
        private void ChangePage(string page) {
            foreach (UIMenuActionType actionType in Enum.GetValues(typeof(UIMenuActionType))) {
                if (MenuActionTypeToString(actionType) == page) {
                    MonoSingleton<UIManager>.I.PerformAction(actionType);
                    return;
                }
            }
            foreach (UIMenuType menuType in Enum.GetValues(typeof(UIMenuType))) {
                if (MenuTypeToString(menuType) == page) {
                    MonoSingleton<UIManager>.I.ShowMenu(menuType);
                    return;
                }
            }
            Debug.LogError("Unknown page " + page);
        }

        /// <summary>
        /// -1 when no playing player holds the connection (a waiting phone, or one above
        /// MaxPlayers).
        /// </summary>
        private static int GetPlayingPlayerIndex(int connIndex) {
            PlayerConfig plConfig = MonoSingleton<GameController>.I.ConnectionsManager.GetAllPlayingPlayerConfigs().FirstOrDefault(pc => pc.ConnectionIndex == connIndex);
            return plConfig == null ? -1 : plConfig.PlayerIndex;
        }

        private static string ActionChoiceToString(ActionChoice choice) {
            string name = choice.ToString();
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++) {
                if (i > 0 && char.IsUpper(name[i])) {
                    sb.Append('_');
                }
                sb.Append(char.ToLowerInvariant(name[i]));
            }
            return sb.ToString();
        }
        #endregion

        #region Menus to phones
        private static int GetConnectionIndex(PlayerNumber plNumber) {
            return MonoSingleton<GameController>.I.ConnectionsManager.GetPlayerConfig(plNumber).ConnectionIndex;
        }

        public void SendChangeMenu(UIMenuType menuType) {
            AirConsoleMessagesManager.PageChanged(MenuTypeToString(menuType));
        }

        public void SendChangeMenuAction(UIMenuActionType menuActionType) {
            AirConsoleMessagesManager.PageChanged(MenuActionTypeToString(menuActionType));
        }

        public void SendElementPremium(PlayerNumber plNumber) {
            AirConsoleMessagesManager.ElementPremium(GetConnectionIndex(plNumber));
        }

        public void SendElementLocked(PlayerNumber plNumber) {
            AirConsoleMessagesManager.ElementLocked(GetConnectionIndex(plNumber));
        }

        public void SendPlayerReady(PlayerNumber plNumber, bool ready) {
            AirConsoleMessagesManager.SelectReadyState(GetConnectionIndex(plNumber), ready);
        }

        public void SendSelectTeam(PlayerNumber plNumber, TeamNumber teamNumber) {
            // Team index 0 is Red, 1 Blue, -1 none, as PlayersManager numbers teams.
            AirConsoleMessagesManager.SelectTeam(GetConnectionIndex(plNumber), (AirConsoleMessagesManager.TeamIndex)PlayersManager.TeamNumberToIndex(teamNumber));
        }

        public void SendSelectCharacter(PlayerNumber plNumber, int characterIndex) {
            AirConsoleMessagesManager.SelectFighter(GetConnectionIndex(plNumber), characterIndex);
        }

        public void SendSelectArena(int arenaIndex) {
            AirConsoleMessagesManager.SelectArena(arenaIndex);
        }

        public void SendLoadingMatch(bool isFirstMatch) {
            AirConsoleMessagesManager.LoadingMatch(isFirstMatch);
        }

        public void SendReadyFirstMatch() {
            AirConsoleMessagesManager.ReadyFirstMatch();
        }

        public void SendStartMatch() {
            AirConsoleMessagesManager.StartMatch();
        }

        public void SendEndMatch() {
            AirConsoleMessagesManager.EndMatch();
        }

        public void ResetReady() {
            AirConsoleMessagesManager.ResetReady();
        }

        public void ResetTeams() {
            AirConsoleMessagesManager.ResetTeams();
        }

        public bool IsPremiumEnabled {
            get { return AirConsoleMessagesManager.IsPremiumEnabled; }
        }

        /// <summary>
        /// Every phone without a slot (gone or waiting) holds connection -1, where PlayerNickname
        /// would find the first such record; that player is named from its own device instead.
        /// </summary>
        public string GetPlayerName(PlayerNumber plNumber) {
            PlayerConfig plConfig = MonoSingleton<GameController>.I.ConnectionsManager.GetPlayerConfig(plNumber);
            if (plConfig.ConnectionIndex == -1) {
                return AirConsole.instance.GetNickname(plConfig.DeviceID);
            }
            return AirConsoleMessagesManager.PlayerNickname(plConfig.ConnectionIndex);
        }

        /// <summary>
        /// The phone's page for a menu: the main menu is Home, the match screen InMatch and the
        /// results PlayAgain (sections in which joining phones wait); other menus by name.
        /// </summary>
        public static string MenuTypeToString(UIMenuType menuType) {
            switch (menuType) {
                case UIMenuType.MainMenu:
                    return "Home";
                case UIMenuType.PlayMatch:
                    return "InMatch";
                case UIMenuType.EndMatch:
                    return "PlayAgain";
                default:
                    return menuType.ToString();
            }
        }

        /// <summary>
        /// Action names are the phone's page names as they are (Home, Pause, Resume, ...).
        /// </summary>
        public static string MenuActionTypeToString(UIMenuActionType menuActionType) {
            return menuActionType.ToString();
        }
        #endregion
    }
}
