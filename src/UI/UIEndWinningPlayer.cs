/*
 * Shows the winning player's portrait, character name and score, and colours the player's name and
 * the character in the player's identification colour. The player state is stored so the colours
 * can be refreshed later without reassigning.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UIEndWinningPlayer : MonoBehaviour {
        public Image uiCharacterPortrait;
        public TextMeshProUGUI uiPlayerNameText;
        public TextMeshProUGUI uiCharacterNameText;
        public TextMeshProUGUI uiScoreValueText;
        public UIColoredCustomMaterial uiColoredCharacter;
        PlayerState plState;
        /// <summary>
        /// The portrait here is a sprite, unlike the character-selection slot, which draws it
        /// through a material.
        /// </summary>
        public void AssignPlayer(PlayerState plState) {
            this.plState = plState;
            var plNumber = plState.playerNumber;

            var playerConfig = MonoSingleton<GameController>.I.MatchConfigManager.GetPlayerConfig(plNumber);
            var charConfig = playerConfig.chosenCharacter;
            uiCharacterPortrait.sprite = charConfig.Portrait;
            uiCharacterNameText.text = charConfig.characterName;
            uiScoreValueText.text = plState.currentScore.ToString();

            RefreshColor();
        }

        /// <summary>
        /// Depends on AssignPlayer having stored a player state first.
        /// </summary>
        public void RefreshColor() {
            PlayerNumber plNumber = plState.playerNumber;
            uiPlayerNameText.text = MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(plNumber);
            var idColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);
            uiColoredCharacter.SetColor(idColor);
        }
    }
}
