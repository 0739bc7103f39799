/*
 * Sound effects toggle. A remote "Sound" setting message flips the toggle, and the toggle's value
 * change turns sound effects on or off and swaps the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIToggleSound : MonoBehaviour {
	public Image iconUI;
	public Sprite iconOn;
	public Sprite iconOff;

	private void Awake() {
		var toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(OnValueChanged);

		UIRemoteNavigationManager.I.OnChangeSetting += HandleChangeSetting;
	}

	private void HandleChangeSetting (string settingName) {
		if(settingName == "Sound") {
			var toggle = GetComponent<Toggle>();
			toggle.isOn = !toggle.isOn;
		}
	}

	private void OnValueChanged(bool on) {
		if (on) {
			GameController.I.SFXManager.SetSFXsOn();
			iconUI.sprite = iconOn;
		} else {
			GameController.I.SFXManager.SetSFXsOff();
			iconUI.sprite = iconOff;
		}
	}
}
}
