/*
 * Each time the main menu is enabled, clears team assignments in both the match config manager and
 * the remote navigation manager.
 */
using UnityEngine;

namespace WeldeMex.UI {
    public class UIMainMenu : MonoBehaviour {
        private void OnEnable() {
            this.ResetState();
        }

        private void ResetState() {
            MonoSingleton<GameController>.I.MatchConfigManager.ResetTeams();
            MonoSingleton<UIRemoteNavigationManager>.I.ResetTeams();
        }

    }
}
