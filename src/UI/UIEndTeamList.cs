/*
 * Shows a team's score as a whole number on the end screen.
 */
using WeldeMex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UIEndTeamList : MonoBehaviour {
        public TextMeshProUGUI teamScoreText;

        public void SetTeamState(TeamState teamState) {
            teamScoreText.text = teamState.currentScore.ToString("0");
        }
    }
}
