/*
 * On each Button click, sends a ChangePage message from connection 0 whose payload is the
 * configured menu type converted to a string by MenuTypeToString.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    [RequireComponent(typeof(Button))]
    public class UIShowMenuButton : MonoBehaviour {
        public UIMenuType menuType;

        void Awake() {
            Button menuButton = this.GetComponent<Button>();
            menuButton.onClick.AddListener(this.OnTrigger);
        }

        public void OnTrigger() {
            MonoSingleton<UIRemoteNavigationManager>.I.HandleMessageInMenu(0, ActionChoice.ChangePage, UIRemoteNavigationManager.MenuTypeToString(this.menuType));
        }
    }
}
