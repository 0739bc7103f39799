/*
 * Fills a character icon with the player's chosen character sprite, and tints the optional border
 * and the colored material with the player's identification color.
 */
using UnityEngine;
using UnityEngine.UI;
using WeldeMex.UI;

namespace WeldeMex
{
    public class UICharIcon : MonoBehaviour
    {
        public Image charIconUI;
        public Image borderUI;
        public UIColoredCustomMaterial charColoredUI;

        public void Show(PlayerNumber plNumber)
        {
            PlayerConfig configuration = MonoSingleton<GameController>.I.ConnectionsManager.GetPlayerConfig(plNumber);
            // A player with no connection config leaves the icon as it was.
            if (configuration == null)
            {
                return;
            }
            charIconUI.sprite = configuration.chosenCharacter.Icon;

            Color plColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);
            // The border is optional, so it is tinted only when assigned.
            if (borderUI != null)
            {
                borderUI.color = plColor;
            }
            charColoredUI.SetColor(plColor);
        }
    }
}
