/*
 * One slot in a team list. It remembers its team and, when occupied, which player holds it and
 * whether that player is ready, and shows this by toggling the occupied panel and the ready
 * marker. AssignPlayer, RemovePlayer, ReadyPlayer and UnreadyPlayer each do nothing when the slot
 * is already in the requested state, and removing a player also clears ready. Initialise must run
 * first, because AssignPlayer colours the name with the team set there.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UITeamSlot : MonoBehaviour {
        public GameObject uiSlotOccupied;
        public Image uiBorder;
        public TextMeshProUGUI uiNumberText;
        public TextMeshProUGUI uiPlayerNameText;
        public GameObject readyGo;
        private TeamNumber teamNumber;
        private bool isOccupied;
        private PlayerNumber occupyingPlayer;
        private bool isPlayerReady;

        public bool IsOccupied {
            get { return this.isOccupied; }
        }

        public PlayerNumber OccupyingPlayer {
            get { return this.occupyingPlayer; }
        }

        /// <summary>
        /// Displayed numbers are one-based: slotIndex 0 shows as 1 and gives the object a name
        /// ending in " 1".
        /// </summary>
        public void Initialise(TeamNumber teamNumber, int slotIndex) {
            int slotNumber = slotIndex + 1;
            this.teamNumber = teamNumber;
            this.name = "TeamSlot-" + teamNumber + " " + slotNumber;

            // Slot info
            this.uiSlotOccupied.SetActive(false);
            this.uiBorder.color = MonoSingleton<GameController>.I.PlayersManager.GetTeamColor(teamNumber);
            this.uiNumberText.text = slotNumber.ToString("0");

            // Player
            this.uiSlotOccupied.SetActive(false);
            this.readyGo.gameObject.SetActive(false);
        }

        public void ResetState() {
            this.RemovePlayer();
        }

        public void AssignPlayer(PlayerNumber plNumber) {
            // An occupied slot refuses a new player, so the caller must remove the current one
            // first.
            if (this.isOccupied) {
                return;
            }
            this.occupyingPlayer = plNumber;
            this.isOccupied = true;

            this.uiSlotOccupied.SetActive(true);

            string playerName = MonoSingleton<GameController>.I.PlayersManager.GetPlayerName(plNumber);
            this.uiPlayerNameText.text = ColorHelper.TagWithHTMLColor(playerName, MonoSingleton<GameController>.I.PlayersManager.GetTeamColor(teamNumber));
        }

        public void RemovePlayer() {
            // occupyingPlayer keeps its old value after removal; only IsOccupied tells whether it
            // is current.
            if (!this.isOccupied) {
                return;
            }
            this.isOccupied = false;
            this.uiSlotOccupied.SetActive(false);
            this.UnreadyPlayer();
        }

        public void ReadyPlayer() {
            if (this.isPlayerReady) {
                return;
            }
            this.isPlayerReady = true;
            this.readyGo.gameObject.SetActive(true);
        }

        public bool IsPlayerReady {
            get { return this.isPlayerReady; }
        }

        public void UnreadyPlayer() {
            if (!this.isPlayerReady) {
                return;
            }
            this.isPlayerReady = false;
            this.readyGo.gameObject.SetActive(false);
        }
    }

}
