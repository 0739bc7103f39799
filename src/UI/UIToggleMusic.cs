/*
 * Music on/off toggle. A change in the toggle's value turns music on or off and swaps the icon. A
 * remote "Music" setting message flips the toggle, which goes through the same handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIToggleMusic : MonoBehaviour {
    public Image iconUI;
    public Sprite iconOn;
    public Sprite iconOff;

    private void Awake() {
        var toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);

        UIRemoteNavigationManager.I.OnChangeSetting += HandleChangeSetting;
    }

    private void HandleChangeSetting (string settingName) {
        if(settingName == "Music") {
            var toggle = GetComponent<Toggle>();
            // Setting isOn raises onValueChanged when the value changes, so the remote path reuses
            // OnValueChanged.
            toggle.isOn = !toggle.isOn;
        }
    }

    private void OnValueChanged(bool on) {
        if (on) {
            GameController.I.MusicManager.SetMusicOn();
            iconUI.sprite = iconOn;
        } else {
            GameController.I.MusicManager.SetMusicOff();
            iconUI.sprite = iconOff;
        }
    }
}
}
