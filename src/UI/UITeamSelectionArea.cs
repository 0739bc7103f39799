/*
 * Runs the team selection screen: a grid of UITeamSlot instances, one list per team, built once
 * from the unlock data's team count and the game mode's per-team limit. Remote ChangeTeam and
 * PlayerReady messages move players between slots and toggle their ready flag. Each change is
 * mirrored into the match config and sent back to remote clients. Per-player state lives in states
 * and is created on refresh for each playing player, and CoalesceSlots keeps occupied slots packed
 * toward index 0. Once there are enough players, all have a team and all are ready, it moves on to
 * FighterSelection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UITeamSelectionArea : MonoBehaviour {
        public UITeamSlot uiTeamSlotPrefab;
        public RectTransform[] teamLists;
        private bool initialised;
        /// <summary>
        /// Keyed by player number. Entries are added but never removed, and are reset on each
        /// enable. Handlers index it directly, so a player missing here throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<PlayerNumber, SelectionState> states = new Dictionary<PlayerNumber, SelectionState>();
        /// <summary>
        /// One slot list per team, created by Initialise and ordered by slot index.
        /// </summary>
        public Dictionary<TeamNumber, List<UITeamSlot>> slotsDict = new Dictionary<TeamNumber, List<UITeamSlot>>();

        private class SelectionState {
            public TeamNumber selectedTeam;
            public bool ready;
        }

        /// <summary>
        /// Order matters: slots must exist before ResetSlots empties them, and RefreshUI then
        /// creates state for any newly playing player.
        /// </summary>
        private void OnEnable() {
            if (!this.initialised) {
                this.Initialise();
            }

            this.ResetState();
            this.ResetSlots();
            this.RefreshUI();

            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate += this.HandlePlayersConnectionUpdate;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayerDisconnect += this.HandlePlayerDisconnect;

            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeTeam += this.HandleChangeTeam;
            MonoSingleton<UIRemoteNavigationManager>.I.OnPlayerReadyToggle += this.HandlePlayerReadyToggle;
        }

        private void OnDisable() {
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate -= this.HandlePlayersConnectionUpdate;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayerDisconnect -= this.HandlePlayerDisconnect;

            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeTeam -= this.HandleChangeTeam;
            MonoSingleton<UIRemoteNavigationManager>.I.OnPlayerReadyToggle -= this.HandlePlayerReadyToggle;
        }

        /// <summary>
        /// Clears team and ready data in both managers, then in the local state of every player
        /// seen so far.
        /// </summary>
        private void ResetState() {
            MonoSingleton<UIRemoteNavigationManager>.I.ResetTeams();

            MonoSingleton<GameController>.I.MatchConfigManager.ResetTeams();

            MonoSingleton<UIRemoteNavigationManager>.I.ResetReady();

            foreach (var pair in this.states) {
                pair.Value.selectedTeam = TeamNumber.NONE;
                pair.Value.ready = false;
            }
        }

        private void Initialise() {
            if (initialised) {
                return;
            }
            this.initialised = true;
            // Example: 2 teams with 3 players per team creates 6 slots, 3 under each of the first
            // two teamLists entries, so teamLists needs at least MaxTeams entries.
            int numMaxTeams = MonoSingleton<GameController>.I.UnlockData.MaxTeams;
            int maxNumPerTeam = MonoSingleton<GameController>.I.MatchConfig.gmConfig.maxPlayersPerTeam;
            for (int teamIndex = 0; teamIndex < numMaxTeams; teamIndex++) {
                TeamNumber teamNumber = PlayersManager.IndexToTeamNumber(teamIndex);
                this.slotsDict[teamNumber] = new List<UITeamSlot>();
                for (int slotIndex = 0; slotIndex < maxNumPerTeam; slotIndex++) {
                    UITeamSlot uiTeamSlot = this.uiTeamSlotPrefab.DuplicateInstance();
                    uiTeamSlot.transform.SetParent(this.teamLists[teamIndex].transform);
                    uiTeamSlot.Initialise(teamNumber, slotIndex);

                    uiTeamSlot.gameObject.SetActive(true);
                    this.slotsDict[teamNumber].Add(uiTeamSlot);
                }
            }
            // The template is hidden after cloning so that it does not show as an extra slot.
            this.uiTeamSlotPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// The slot is looked up before SetTeam clears the team, because GetCurrentPlayerSlot finds
        /// nothing once the team is NONE. The player then ends up not ready and with no team, both
        /// locally and in the match config and remote clients.
        /// </summary>
        private void HandlePlayerDisconnect(int plIndex) {
            PlayerConfig plConfig = MonoSingleton<GameController>.I.ConnectionsManager.GetPlayerConfigByPlayerIndex(plIndex);
            UITeamSlot currentPlayerSlot = this.GetCurrentPlayerSlot(plConfig.PlayerNumber);
            if (currentPlayerSlot != null) {
                currentPlayerSlot.RemovePlayer();
            }
            this.SetReady(plConfig.PlayerNumber, false);
            this.SetTeam(plConfig.PlayerNumber, TeamNumber.NONE);
        }

        /// <summary>
        /// Ignored for a player who has no slot. Otherwise ready is flipped, and only a change to
        /// ready checks whether everyone is set to continue.
        /// </summary>
        private void HandlePlayerReadyToggle(int plIndex) {
            PlayerNumber plNumber = PlayersManager.IndexToPlayerNumber(plIndex);
            UITeamSlot currentPlayerSlot = this.GetCurrentPlayerSlot(plNumber);
            if (currentPlayerSlot == null) {
                return;
            }
            if (this.states[plNumber].ready) {
                this.SetReady(plNumber, false);
                currentPlayerSlot.UnreadyPlayer();
                return;
            }

            this.SetReady(plNumber, true);
            currentPlayerSlot.ReadyPlayer();

            this.CheckAutoContinue();
        }

        /// <summary>
        /// A full target team is refused with a locked notice to that player. Otherwise the player
        /// leaves their current slot and loses ready, takes the first free slot of the new team,
        /// and the lists are packed again.
        /// </summary>
        private void HandleChangeTeam(int plIndex, TeamNumber teamNumber) {
            PlayerNumber plNumber = PlayersManager.IndexToPlayerNumber(plIndex);
            bool spaceForMorePlayers = this.HasSpaceForMorePlayers(teamNumber);
            if (!spaceForMorePlayers) {
                MonoSingleton<UIRemoteNavigationManager>.I.SendElementLocked(plNumber);
                return;
            }

            UITeamSlot currentSlot = GetCurrentPlayerSlot(plNumber);
            if (currentSlot != null) {
                this.SetReady(plNumber, false);
                currentSlot.RemovePlayer();
            }
            this.AddToTeamList(plIndex, teamNumber);
            this.CoalesceSlots();

        }

        private void HandlePlayersConnectionUpdate() {
            this.RefreshUI();
            this.CheckAutoContinue();
        }

        /// <summary>
        /// The local flag is updated first, then remote clients are told.
        /// </summary>
        private void SetReady(PlayerNumber plNumber, bool ready) {
            this.states[plNumber].ready = ready;
            MonoSingleton<UIRemoteNavigationManager>.I.SendPlayerReady(plNumber, ready);
        }

        /// <summary>
        /// NONE adds nothing. The player takes the lowest free slot; if every slot is occupied,
        /// nothing is assigned and the team is not recorded.
        /// </summary>
        private void AddToTeamList(int plIndex, TeamNumber teamNumber) {
            if (teamNumber == TeamNumber.NONE) {
                return;
            }
            PlayerNumber plNumber = PlayersManager.IndexToPlayerNumber(plIndex);
            List<UITeamSlot> slots = this.slotsDict[teamNumber];
            foreach (var slot in slots) {
                if (slot.IsOccupied) {
                    continue;
                }
                slot.AssignPlayer(plNumber);
                this.SetTeam(plNumber, teamNumber);
                break;
            }
        }

        /// <summary>
        /// Keeps the local state, the match config and remote clients in step on every team change.
        /// </summary>
        private void SetTeam(PlayerNumber plNumber, TeamNumber teamNumber) {
            this.states[plNumber].selectedTeam = teamNumber;
            MonoSingleton<GameController>.I.MatchConfigManager.SelectTeam(plNumber, teamNumber);
            MonoSingleton<UIRemoteNavigationManager>.I.SendSelectTeam(plNumber, teamNumber);
        }

        /// <summary>
        /// Creates state only for a player seen for the first time; existing entries keep their
        /// values.
        /// </summary>
        private void InitialisePlayerUI(PlayerConfig plConfig) {
            PlayerNumber plNumber = plConfig.PlayerNumber;
            if (!this.states.ContainsKey(plNumber)) {
                this.states[plNumber] = new SelectionState {
                    ready = false,
                    selectedTeam = TeamNumber.NONE
                };
            }
        }

        private void ResetSlots() {
            foreach (var slotList in this.slotsDict.Values) {
                foreach (UITeamSlot slot in slotList) {
                    slot.ResetState();
                }
            }
        }

        /// <summary>
        /// Does not place players in slots; it only makes sure every playing player has state, then
        /// packs the lists.
        /// </summary>
        private void RefreshUI() {
            var playerConfigs = MonoSingleton<GameController>.I.ConnectionsManager.GetAllPlayingPlayerConfigs();
            foreach (var pConfig in playerConfigs) {
                this.InitialisePlayerUI(pConfig);
            }

            this.CoalesceSlots();
        }

        /// <summary>
        /// Moves each occupied slot into the first empty slot before it, so occupied slots end up
        /// at the front. Example: [empty, P2, empty, P3] becomes [P2, empty, empty, P3] at i=1,
        /// then [P2, P3, empty, empty] at i=3.
        /// </summary>
        private void CoalesceSlots() {
            foreach (var teamNumber in this.slotsDict.Keys) {
                var slotList = this.slotsDict[teamNumber];
                for (int i = 0; i < slotList.Count; i++) {
                    var iSlot = slotList[i];
                    if (!iSlot.IsOccupied) {
                        continue;
                    }
                    for (int j = 0; j < i; j++) {
                        UITeamSlot jSlot = slotList[j];
                        if (!jSlot.IsOccupied) {
                            jSlot.AssignPlayer(iSlot.OccupyingPlayer);
                            // RemovePlayer also clears the old slot's ready marker, so it is
                            // carried over to the new slot first.
                            if (iSlot.IsPlayerReady) {
                                jSlot.ReadyPlayer();
                            }
                            iSlot.RemovePlayer();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts players whose PlayerConfig already names this team, including the asking player
        /// if they are already in it. Example: with a limit of 2 and two players in team A, a
        /// request from a third player, or a repeat from either member, is refused.
        /// </summary>
        private bool HasSpaceForMorePlayers(TeamNumber teamNumber) {
            var connected = MonoSingleton<GameController>.I.ConnectionsManager.GetAllPlayingPlayerConfigs().ToList();
            int numPlayerInTeam = connected.Count(pc => pc.teamNumber == teamNumber);
            return numPlayerInTeam < MonoSingleton<GameController>.I.MatchConfig.gmConfig.maxPlayersPerTeam;
        }

        /// <summary>
        /// Runs after a player becomes ready and after connection updates; on updates RefreshUI
        /// runs first, so each playing player has a states entry. All four checks must hold before
        /// FighterSelection is shown.
        /// </summary>
        private void CheckAutoContinue() {
            var allPlayers = MonoSingleton<GameController>.I.ConnectionsManager.GetAllPlayingPlayerConfigs().ToList();
            bool hasEnoughPlayersForThisMode = MonoSingleton<GameController>.I.MatchConfigManager.HasEnoughPlayersForThisMode();
            bool hasEnoughPlayersInTeams = MonoSingleton<GameController>.I.MatchConfigManager.HasEnoughPlayersInTeams();
            bool allHaveTeam = allPlayers.TrueForAll(pc => pc.teamNumber != TeamNumber.NONE);
            bool everyoneReady = allPlayers.TrueForAll(pc => this.states[pc.PlayerNumber].ready);
            if (hasEnoughPlayersForThisMode && hasEnoughPlayersInTeams && allHaveTeam && everyoneReady) {
                MonoSingleton<UIManager>.I.ShowMenu(UIMenuType.FighterSelection);
            }
        }

        private bool IsInTeam(PlayerNumber plNumber, TeamNumber teamNumber) {
            return states[plNumber].selectedTeam == teamNumber;
        }

        /// <summary>
        /// Finds the slot through the team recorded in states, so a player whose recorded team is
        /// NONE gets null even if a slot still shows them.
        /// </summary>
        private UITeamSlot GetCurrentPlayerSlot(PlayerNumber plNumber) {
            if (IsInTeam(plNumber, TeamNumber.NONE)) {
                return null;
            }
            var teamNumber = states[plNumber].selectedTeam;
            var slotList = slotsDict[teamNumber];
            foreach(var iSlot in slotList) {
                if (iSlot.IsOccupied && iSlot.OccupyingPlayer == plNumber) {
                    return iSlot;
                }
            }
            return null;
        }

    }
}
