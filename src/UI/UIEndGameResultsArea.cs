/*
 * Builds the end-of-match results screen each time it is enabled. Player states are sorted by
 * score, and headers are chosen for a draw or a win. The screen then takes one of two layouts. In
 * team mode, each team gets a list cloned from a template and placed at its pivot, with winner and
 * loser backgrounds behind them. In free-for-all, the winner gets a large panel and everyone else
 * goes into a numbered losers list. While enabled, it recolours slots on connection changes and,
 * on a Continue action, opens the match menu when the mode has enough players.
 */
using WeldeMex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WeldeMex.UI {
    public class UIEndGameResultsArea : MonoBehaviour {
        public UIEndPlayerSlot uiPlayerSlotPrefab;
        public UIEndWinningPlayer uiEndWinningPlayer;
        public UIEndTeamList teamListPrefab;
        List<UIEndPlayerSlot> playerSlots = new List<UIEndPlayerSlot>();
        /// <summary>
        /// Sized to UnlockData.MaxTeams and filled lazily in team mode. It is indexed by team
        /// config, so the number of team configs must not exceed MaxTeams or the length of
        /// pivotsTr.
        /// </summary>
        private UIEndTeamList[] teamLists;
        public RectTransform losersList;
        public RectTransform[] pivotsTr;
        public RectTransform winnerBgArea;
        public RectTransform loserBgArea;
        public GameObject winnerHeaderGo;
        public GameObject loserHeaderGo;
        public GameObject drawHeaderLeftGo;
        public GameObject drawHeaderRightGo;

        [Header("Test")]
        public bool useTestMatchResults;
        public MatchResults testMatchResults;
        bool initialised;

        /// <summary>
        /// Setup runs once, but the results are rebuilt on every enable. Handlers are added here
        /// and removed in OnDisable, so they never stack up across repeated showings.
        /// </summary>
        private void OnEnable() {
            if (!initialised) { Initialise(); }

            ResetState();
            ShowResults();

            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate += HandlePlayersConnectionUpdate;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayerDisconnect += HandlePlayerDisconnect;
            MonoSingleton<UIManager>.I.OnActionPerformed += HandleActionPerformed;
        }
        private void OnDisable() {
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate -= HandlePlayersConnectionUpdate;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayerDisconnect -= HandlePlayerDisconnect;
            MonoSingleton<UIManager>.I.OnActionPerformed -= HandleActionPerformed;
        }

        private void HandleActionPerformed(UIMenuActionType actionType) {
            if (actionType == UIMenuActionType.Continue) {
                CheckAutoRematch();
            }
        }

        private void ResetState() {
            MonoSingleton<UIRemoteNavigationManager>.I.ResetReady();
        }

        private void Initialise() {
            if (initialised) { return; }
            initialised = true;

            teamLists = new UIEndTeamList[MonoSingleton<GameController>.I.UnlockData.MaxTeams];
        }

        /// <summary>
        /// Hides every team list and the losers list, then turns back on only those the current
        /// mode uses.
        /// </summary>
        private void ShowResults() {
            teamListPrefab.gameObject.SetActive(false);
            foreach (var teamList in teamLists) {
                if (teamList != null) {
                    teamList.gameObject.SetActive(false);
                }
            }
            losersList.gameObject.SetActive(false);
            playerSlots.Clear();

            MatchResults res = MonoSingleton<GameController>.I.LatestMatchResults;
            if (useTestMatchResults) {
                res = testMatchResults;
            }
            // Sorting high to low makes the position in this array the rank that the slots
            // display.
            res.playerStates = res.playerStates.OrderByDescending(ps => ps.currentScore).ToArray();

            bool isDraw = res.IsDraw();
            drawHeaderLeftGo.SetActive(isDraw);
            drawHeaderRightGo.SetActive(isDraw);
            winnerHeaderGo.SetActive(isDraw == false);
            loserHeaderGo.SetActive(isDraw == false);

            if (MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled) {
                var winningTeamNumber = res.winningTeamNumber;

                uiEndWinningPlayer.gameObject.SetActive(false);
                // playerOrder restarts at zero for each team. The numbers are hidden anyway, since
                // these slots pass showOrder false.
                for (int i = 0; i < MonoSingleton<GameController>.I.MatchConfig.teamConfigs.Count; i++) {
                    if (teamLists[i] == null) {
                        teamLists[i] = teamListPrefab.DuplicateInstance();
                    }

                    var uiEndTeamList = teamLists[i];
                    uiEndTeamList.gameObject.SetActive(true);
                    var teamState = res.GetTeamState(PlayersManager.IndexToTeamNumber(i));
                    uiEndTeamList.SetTeamState(teamState);


                    int playerOrder = 0;

                    // assign players of team
                    var team = PlayersManager.IndexToTeamNumber(i);

                    if (team == winningTeamNumber) {
                        winnerBgArea.transform.position = pivotsTr[i].position;
                    } else {
                        loserBgArea.gameObject.SetActive(true);
                        loserBgArea.transform.position = pivotsTr[i].position;
                    }

                    teamLists[i].transform.position = pivotsTr[i].position;
                    var parentList = teamLists[i].transform as RectTransform;
                    // Clears the slots left from a previous showing before adding the team's
                    // players, in score order.
                    ClearPlayerSlots(parentList);

                    foreach (var plState in res.playerStates) {
                        if (MonoSingleton<GameController>.I.MatchConfigManager.GetTeamOfPlayer(plState.playerNumber) != team) {
                            continue;
                        }

                        AddPlayerSlot(playerOrder++, plState, teamLists[i].transform as RectTransform, showOrder: false);

                    }

                }
            } else {
                var winningPlNumber = res.winningPlayerNumber;

                winnerBgArea.transform.position = pivotsTr[0].transform.position;
                uiEndWinningPlayer.transform.position = pivotsTr[0].transform.position;
                uiEndWinningPlayer.gameObject.SetActive(!isDraw);
                // Free-for-all: the winner gets the large panel at the first pivot and everyone
                // else goes in the losers list at the second (everyone, on a draw).
                if (!isDraw) {
                    uiEndWinningPlayer.AssignPlayer(res.GetPlayerState(winningPlNumber));
                }
                loserBgArea.gameObject.SetActive(false);
                losersList.gameObject.SetActive(true);
                losersList.transform.position = pivotsTr[1].position;

                ClearPlayerSlots(losersList);
                // Passing the sorted index keeps the displayed rank. If the winner sorts first,
                // the remaining players are numbered from 2.
                for (int i = 0; i < res.playerStates.Length; i++) {
                    var plState = res.playerStates[i];
                    if (plState.playerNumber == winningPlNumber) { continue; }
                    AddPlayerSlot(i, plState, losersList, showOrder: true);
                }
            }

            // The template is hidden once every slot has been cloned from it.
            uiPlayerSlotPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys slot children under the list but leaves the template, which may sit in the same
        /// hierarchy.
        /// </summary>
        void ClearPlayerSlots(RectTransform parentListTr) {
            var slots = parentListTr.GetComponentsInChildren<UIEndPlayerSlot>();
            foreach (var slot in slots) {
                if (slot == uiPlayerSlotPrefab) { continue; }
                Destroy(slot.gameObject);
            }
        }

        void AddPlayerSlot(int iOrder, PlayerState plState, RectTransform parentListTr, bool showOrder) {
            var slot = uiPlayerSlotPrefab.DuplicateInstance();
            slot.transform.SetParent(parentListTr);
            slot.Initialise(iOrder, showOrder: showOrder);
            slot.AssignPlayer(plState);
            slot.gameObject.SetActive(true);
            playerSlots.Add(slot);
        }


        private void HandlePlayerDisconnect(int plIndex) {
        }

        /// <summary>
        /// The winner panel is only recoloured while it is showing. In team mode and on a draw it
        /// is never assigned a player.
        /// </summary>
        private void HandlePlayersConnectionUpdate() {
            playerSlots.ForEach(ui => ui.RefreshColor());
            if (uiEndWinningPlayer.gameObject.activeSelf) {
                uiEndWinningPlayer.RefreshColor();
            }
        }

        private void HandlePlayerReadyToggle(int plIndex) {
        }

        /// <summary>
        /// allPlayersReady is always true here, so HasEnoughPlayersForThisMode alone decides
        /// whether the PlayMatch menu opens.
        /// </summary>
        private void CheckAutoRematch() {
            bool allPlayersReady = true;
            bool enoughPlayersForMode = MonoSingleton<GameController>.I.MatchConfigManager.HasEnoughPlayersForThisMode();
            if (allPlayersReady && enoughPlayersForMode) {
                MonoSingleton<UIManager>.I.ShowMenu(UIMenuType.PlayMatch);
            }
        }
    }
}
