/*
 * Forwards each click of the attached Button to the remote navigation manager as a menu message
 * from connection 0, carrying the configured action choice and an empty payload.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    [RequireComponent(typeof(Button))]
    public class UIActionButton : MonoBehaviour {
        public ActionChoice action;

        void Awake() {
            Button uiButton = this.GetComponent<Button>();
            uiButton.onClick.AddListener(this.OnTrigger);
        }

        public void OnTrigger() {
            MonoSingleton<UIRemoteNavigationManager>.I.HandleMessageInMenu(0, this.action, string.Empty);
        }
    }

}
