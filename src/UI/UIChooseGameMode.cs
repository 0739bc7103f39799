/*
 * Clicking the attached button sends a ChangeMode message with the mode's code name through the
 * remote navigation manager, as from player index 0, instead of setting the mode directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIChooseGameMode : MonoBehaviour {
    public GameModeConfig mode;

    #region Awake
    private void Awake() {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnTrigger);
    }
    #endregion

    #region user actions
    public void OnTrigger() {
        UIRemoteNavigationManager.I.HandleMessageInMenu(0, ActionChoice.ChangeMode, mode.codeName);
    }
    #endregion
}
}
