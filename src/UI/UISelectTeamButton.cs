/*
 * On each Button click, has the remote navigation manager handle a ChangeTeam message for the
 * configured connection. The team is passed as its index from PlayersManager.TeamNumberToIndex, in
 * string form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    [RequireComponent(typeof(Button))]
    public class UISelectTeamButton : MonoBehaviour {
        public int connIndex;
        public TeamNumber teamNumber;

        private void Awake() {
            Button uiButton = this.GetComponent<Button>();
            uiButton.onClick.AddListener(this.OnTrigger);
        }

        public void OnTrigger() {
            MonoSingleton<UIRemoteNavigationManager>.I.HandleMessageInMenu(this.connIndex, ActionChoice.ChangeTeam, PlayersManager.TeamNumberToIndex(this.teamNumber).ToString());
        }
    }

}
