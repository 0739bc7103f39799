/*
 * Shows one kill notice. It writes a localized line naming the killer and victim, or only the
 * victim for a self-kill. It places a character icon copy for each player under that player's
 * pivot, then destroys itself after disappearDelay seconds. Each notice is a fresh clone made by
 * UIKillersArea.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

namespace WeldeMex
{
    public class UIKiller : MonoBehaviour
    {
        public TextMeshProUGUI textUI;
        public UICharIcon charIconPrefab;

        public int disappearDelay = 2;

        public RectTransform killerPivot;
        public RectTransform victimPivot;

        public void Show(PlayerNumber killer, PlayerNumber victim)
        {
            gameObject.SetActive(true);

            // The self-kill text fills {0} with the victim. The other text fills {0} with the
            // killer and {1} with the victim, using plain Replace rather than string.Format.
            if (killer == victim) // is suicide
            {
                string localizedStr = LanguageManager.Instance.GetTextValue("UIKiller-Suicide");
                localizedStr = localizedStr.Replace("{0}", MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(victim));
                textUI.text = localizedStr;
            }
            else
            {
                string localizedStr = LanguageManager.Instance.GetTextValue("UIKiller-Killer");
                localizedStr = localizedStr.Replace("{0}", MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(killer));
                localizedStr = localizedStr.Replace("{1}", MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(victim));
                textUI.text = localizedStr;
            }

            UICharIcon killerIconUI = charIconPrefab.DuplicateInstance();
            killerIconUI.Show(killer);
            // Passing false keeps the icon's local transform values, and its position is then
            // zeroed so it sits exactly on the pivot.
            killerIconUI.transform.SetParent(killerPivot, false);
            killerIconUI.transform.localPosition = Vector3.zero;

            UICharIcon victimIconUI = charIconPrefab.DuplicateInstance();
            victimIconUI.Show(victim);
            victimIconUI.transform.SetParent(victimPivot, false);
            victimIconUI.transform.localPosition = Vector3.zero;

            this.InvokeMethod(AutoDestroy, disappearDelay);
        }

        void AutoDestroy()
        {
            Destroy(gameObject);
        }
    }
}
