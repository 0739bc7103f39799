/*
 * Shows one player's result row: rank number, a cloned character icon, a coloured name, the chosen
 * character's name and the score. Initialise has to run before AssignPlayer, because the colour
 * refresh uses the icon that Initialise creates. The stored player state lets colours be refreshed
 * later without reassigning.
 */
using WeldeMex;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UIEndPlayerSlot : MonoBehaviour {
        public UICharIcon uiCharIconPrefab;
        public RectTransform uiCharIconPivot;
        UICharIcon uiCharIcon;
        public Image uiBorder;
        public TextMeshProUGUI uiNumberText;
        public TextMeshProUGUI uiPlayerNameText;
        public TextMeshProUGUI uiCharacterNameText;
        public TextMeshProUGUI uiScoreValueText;
        PlayerState plState;

        /// <summary>
        /// The displayed number is one-based: orderIndex 0 shows "1". Each call clones another icon
        /// under the pivot.
        /// </summary>
        public void Initialise(int orderIndex, bool showOrder) {
            uiNumberText.text = (orderIndex + 1).ToString("0");

            if (!showOrder) {
                uiNumberText.gameObject.SetActive(false);
            }

            uiCharIcon = uiCharIconPrefab.DuplicateInstance();
            uiCharIcon.transform.SetParent(uiCharIconPivot);
            uiCharIcon.transform.localScale = Vector3.one;
            uiCharIcon.transform.localPosition = Vector3.zero;
            name = "EndPlayerSlot-" + orderIndex;
        }

        public void AssignPlayer(PlayerState plState) {
            this.plState = plState;
            var plNumber = plState.playerNumber;
            RefreshColor();

            var charConfig = MonoSingleton<GameController>.I.MatchConfigManager.GetPlayerConfig(plNumber).chosenCharacter;
            uiCharacterNameText.text = charConfig.characterName;

            uiScoreValueText.text = plState.currentScore.ToString();
        }

        /// <summary>
        /// Reads the player's current colour and name from PlayersManager, so this can run again
        /// after a connection change.
        /// </summary>
        public void RefreshColor() {
            var plNumber = plState.playerNumber;

            uiBorder.color = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);

            uiCharIcon.Show(plNumber);

            var plName = MonoSingleton<GameController>.I.PlayersManager.GetPlayerName(plNumber);
            uiPlayerNameText.text = ColorHelper.TagWithHTMLColor(plName, MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber));
        }
    }
}
