/*
 * Shows one power orb's localized name and icon; UIArenaInfo clones this once per power type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WeldeMex.UI {
public class UIPowerOrb : MonoBehaviour {
    public Image iconUI;
    public TextMeshProUGUI textUI;

    public void SetConfig (PowerOrbConfig config) {
        textUI.text = config.LocalizedName;
        iconUI.sprite = config.Icon;
    }
}
}
