/*
 * Links a character-selection cursor to one player, showing that player's coloured name and
 * tinting its icon and fill in the player's identification colour. The fill is the confirmed
 * marker, and AssignPlayer starts with it hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UICharacterSelectionPlayerCursor : MonoBehaviour {
        public TextMeshProUGUI nameUI;
        public Image iconUI;
        public Image fillUI;
        PlayerNumber plNumber;

        public void AssignPlayer(PlayerNumber plNumber) {
            this.plNumber = plNumber;
            nameUI.text = MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(plNumber);
            SetConfirmed(false);
            RefreshColor();
        }

        /// <summary>
        /// Reads the colour again from PlayersManager, so calling this after a change to the
        /// player's colour updates the cursor.
        /// </summary>
        public void RefreshColor() {
            Color idColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);
            iconUI.color = idColor;
            fillUI.color = idColor;
        }

        public void SetConfirmed(bool choice) {
            fillUI.enabled = choice;
        }
    }
}
