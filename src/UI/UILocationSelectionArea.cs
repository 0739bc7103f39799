/*
 * Drives arena selection while this area is active. Enabling it clears ready and team state in the
 * navigation manager and the match config, then selects the first arena in the unlock data's list.
 * Remote messages step the selection forward or back with wraparound. Each change goes to the
 * arena info view and the match config, and is sent back to remote clients as an index. If the
 * main player index changes after a connection update, the selection restarts at the first arena.
 */
using UnityEngine;

namespace WeldeMex.UI {
    public class UILocationSelectionArea : MonoBehaviour {
        public UIArenaInfo arenaInfo;
        /// <summary>
        /// Main player index recorded at the last reset, compared against the current one on each
        /// connection update.
        /// </summary>
        private int lastMainplayerIndex = 0;

        /// <summary>
        /// Position in UnlockData.AllArenas; it is set to 0 on every reset before any arena change
        /// is handled.
        /// </summary>
        private int currentSelectionIndex = -1;

        private void OnEnable() {
            this.ResetState();

            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeArena += this.HandleChangeArena;
            MonoSingleton<UIRemoteNavigationManager>.I.OnPremiumEnabled += this.HandlePremiumEnabled;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate += this.HandlePlayersConnectionUpdate;
        }

        /// <summary>
        /// Removes the same three handlers added in OnEnable, so a disabled area stops reacting to
        /// remote or connection events.
        /// </summary>
        private void OnDisable() {
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeArena -= this.HandleChangeArena;
            MonoSingleton<UIRemoteNavigationManager>.I.OnPremiumEnabled -= this.HandlePremiumEnabled;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate -= this.HandlePlayersConnectionUpdate;
        }

        private void HandlePlayersConnectionUpdate() {
            int mainPlayerIndex = MonoSingleton<GameController>.I.ConnectionsManager.GetMainPlayerConfig().PlayerIndex;

            if (this.lastMainplayerIndex != mainPlayerIndex) {
                this.ResetArenaSelection();
            }

        }

        private void ResetArenaSelection() {
            this.currentSelectionIndex = 0;
            this.SetArenaConfig(MonoSingleton<GameController>.I.UnlockData.AllArenas[this.currentSelectionIndex]);
            this.lastMainplayerIndex = MonoSingleton<GameController>.I.ConnectionsManager.GetMainPlayerConfig().PlayerIndex;
        }

        private void ResetState() {
            MonoSingleton<UIRemoteNavigationManager>.I.ResetReady();
            MonoSingleton<UIRemoteNavigationManager>.I.ResetTeams();
            MonoSingleton<GameController>.I.MatchConfigManager.ResetTeams();
            this.ResetArenaSelection();
        }

        private void HandlePremiumEnabled() {
            this.arenaInfo.UpdateLockedState();
        }

        /// <summary>
        /// Wraps by adding or subtracting the count once, which covers steps of -1 and +1. With 4
        /// arenas, index 0 and direction -1 gives -1, then 3; index 3 and direction +1 gives 4,
        /// then 0.
        /// </summary>
        private void HandleChangeArena(int direction) {
            this.currentSelectionIndex += direction;
            if (this.currentSelectionIndex < 0) {
                this.currentSelectionIndex += MonoSingleton<GameController>.I.UnlockData.AllArenas.Count;
            }
            if (this.currentSelectionIndex >= MonoSingleton<GameController>.I.UnlockData.AllArenas.Count) {
                this.currentSelectionIndex -= MonoSingleton<GameController>.I.UnlockData.AllArenas.Count;
            }

            this.SetArenaConfig(MonoSingleton<GameController>.I.UnlockData.AllArenas[this.currentSelectionIndex]);
            this.arenaInfo.AnimateChangeArena();
        }

        /// <summary>
        /// The index sent to remote clients comes from IndexOf on the arena list, so it is the
        /// position of the first matching entry, not currentSelectionIndex itself.
        /// </summary>
        private void SetArenaConfig(ArenaConfig config) {
            this.arenaInfo.SetConfig(config);
            MonoSingleton<GameController>.I.MatchConfigManager.SelectArena(config);
            int index = MonoSingleton<GameController>.I.UnlockData.AllArenas.IndexOf(config);
            MonoSingleton<UIRemoteNavigationManager>.I.SendSelectArena(index);
        }

    }
}
