/*
 * Shows the match result line when a match ends and hides it on start and on reset. The text is a
 * localized draw, team-win or player-win string. In the win strings, "{0}" is replaced by the
 * coloured team or player name.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace WeldeMex {
    public class UIWinState : MonoBehaviour {
        public TextMeshProUGUI winTextUI;

        private void Start() {
            Hide();
            MonoSingleton<MatchController>.I.onEndMatch += HandleEndMatch;
            MonoSingleton<MatchController>.I.onResetMatch += HandleResetMatch;
        }

        private void HandleResetMatch() {
            Hide();
        }

        /// <summary>
        /// A draw is checked first, so a draw shows the draw text even in team mode.
        /// </summary>
        private void HandleEndMatch() {
            var results = MonoSingleton<MatchController>.I.LatestMatchResults;

            winTextUI.enabled = true;
            if (results.IsDraw()) {
                winTextUI.text = LanguageManager.Instance.GetTextValue("MatchResult-Draw");
            } else {
                if (MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled) {
                    string winTextFmt = LanguageManager.Instance.GetTextValue("MatchResult-Team-Win");
                    // A literal Replace of "{0}" is used instead of string.Format, so other braces
                    // in the localized text are left as they are.
                    winTextFmt = winTextFmt.Replace("{0}", MonoSingleton<GameController>.I.PlayersManager.GetColoredTeamNameString(results.winningTeamNumber));
                    winTextUI.text = winTextFmt;

                } else {
                    var winningPlNumber = results.winningPlayerNumber;
                    string winTextFmt = LanguageManager.Instance.GetTextValue("MatchResult-Player-Win");
                    winTextFmt = winTextFmt.Replace("{0}", MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(winningPlNumber));
                    winTextUI.text = winTextFmt;
                }
            }
        }

        public void Hide() {
            winTextUI.enabled = false;
        }
    }
}
