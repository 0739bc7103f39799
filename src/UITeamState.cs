/*
 * Shows one team's score during a match and marks the team when it is winning. SetTeam picks the
 * team and hides the widget when the mode has teams turned off. Initialise subscribes to the score
 * events, which update the text only for this team.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
    public class UITeamState : MonoBehaviour {
        private TeamNumber teamNumber;

        public TextMeshProUGUI scoreTextUI;
        public Image winnerUI;

        public void Initialise() {
            winnerUI.enabled = false;
            MonoSingleton<MatchController>.I.scoresController.onTeamScoreUpdate += HandleScoreUpdate;
            MonoSingleton<MatchController>.I.scoresController.onTeamScoreReset += HandleScoreReset;
        }

        private void HandleScoreReset(TeamNumber teamNumber) {
            CheckScoreChange(teamNumber);
        }

        /// <summary>
        /// The text changes only for this team, but the winner mark is checked on every team's
        /// update, since another team scoring can change who leads.
        /// </summary>
        private void HandleScoreUpdate(TeamNumber teamNumber, int deltaScore) {
            CheckScoreChange(teamNumber);
            winnerUI.enabled = MonoSingleton<MatchController>.I.scoresController.IsWinning(this.teamNumber);
        }

        private void CheckScoreChange(TeamNumber teamNumber) {
            if (teamNumber == this.teamNumber) {
                scoreTextUI.text = MonoSingleton<MatchController>.I.scoresController.GetTeamScore(teamNumber).ToString();
            }
        }

        /// <summary>
        /// Shows the configured starting score until the first score event arrives.
        /// </summary>
        public void SetTeam(TeamNumber teamNumber) {
            this.teamNumber = teamNumber;
            MatchConfig config = MonoSingleton<GameController>.I.MatchConfig;
            gameObject.SetActive(config.gmConfig.teamsEnabled);
            scoreTextUI.text = config.gmConfig.initialScore.ToString();
        }

        public void ResetMatch() {
            winnerUI.enabled = false;
        }
    }
}
