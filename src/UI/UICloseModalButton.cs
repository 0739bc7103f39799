/*
 * Wires the attached button so that a click hides the modal UIManager is currently showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UICloseModalButton : MonoBehaviour {

    #region Awake
    private void Awake() {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnTrigger);
    }
    #endregion

    #region user actions
    public void OnTrigger() {
        MonoSingleton<UIManager>.I.HideCurrentModal();
    }
    #endregion
}
}
