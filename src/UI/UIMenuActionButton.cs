/*
 * Turns a click on the attached Button into a ChangePage message from connection 0, whose payload
 * is the configured menu action converted to a string, handled by the remote navigation manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    [RequireComponent(typeof(Button))]
    public class UIMenuActionButton : MonoBehaviour {
        public UIMenuActionType menuActionType;

        void Awake() {
            Button uiButton = this.GetComponent<Button>();
            uiButton.onClick.AddListener(this.OnTrigger);
        }

        public void OnTrigger() {
            MonoSingleton<UIRemoteNavigationManager>.I.HandleMessageInMenu(0, ActionChoice.ChangePage, UIRemoteNavigationManager.MenuActionTypeToString(this.menuActionType));
        }
    }
}
