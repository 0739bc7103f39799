/*
 * Every frame, shows a localized warning when the match cannot start, or hides the text when both
 * checks pass. The not-enough-players-for-mode message takes priority over the teams message.
 */
using UnityEngine;
using TMPro;

using SmartLocalization;

namespace WeldeMex.UI {
public class UIEnoughPlayersWarningText : MonoBehaviour {
    public TextMeshProUGUI textUI;

    private void Update() {
        bool noEnoughPlayersForMode = !GameController.I.MatchConfigManager.HasEnoughPlayersForThisMode();
        // The team check only counts when teams are enabled.
        bool noEnoughPlayersInTeams = GameController.I.MatchConfigManager.TeamsAreEnabled && !GameController.I.MatchConfigManager.HasEnoughPlayersInTeams();
        textUI.enabled = noEnoughPlayersForMode || noEnoughPlayersInTeams;
        if (noEnoughPlayersForMode) {
            textUI.text = LanguageManager.Instance.GetTextValue("UI-NotEnoughPlayersForMode");
        } else if (noEnoughPlayersInTeams) {
            textUI.text = LanguageManager.Instance.GetTextValue("UI-NotEnoughPlayersInTeams");
        }
    }
}
}
