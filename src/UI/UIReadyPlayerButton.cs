/*
 * On each click of the attached Button, has the remote navigation manager handle a PlayerReady
 * message for the configured connection index, with an empty payload.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    [RequireComponent(typeof(Button))]
    public class UIReadyPlayerButton : MonoBehaviour {
        public int connIndex;

        void Awake() {
            Button uiButton = this.GetComponent<Button>();
            uiButton.onClick.AddListener(this.OnTrigger);
        }

        public void OnTrigger() {
            MonoSingleton<UIRemoteNavigationManager>.I.HandleMessageInMenu(this.connIndex, ActionChoice.PlayerReady, string.Empty);
        }
    }
}
