/*
 * Builds the in-match HUD. For every fighter it clones a status panel, an off-screen cursor and a
 * head tag from template prefabs, initialising each clone before binding it to the player, then
 * hides the templates. Status panels go into the free-for-all list or into the list for the
 * player's team. It also sets up both team panels, passes match resets to the panels and refreshes
 * every color when player connections change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    public class UIMatchPlay : MonoBehaviour
    {
        public UIActorCursor cursorUiPrefab;
        public UIActorState stateUiPrefab;
        public UIActorHead headUiPrefab;
        public UITeamState teamState1;
        public UITeamState teamState2;

        public RectTransform statesList_FFA;
        public RectTransform[] statesList_teams;

        List<UIActorState> uiActorStates = new List<UIActorState>();
        List<UIActorHead> uiActorHeads = new List<UIActorHead>();
        List<UIActorCursor> uiActorCursors = new List<UIActorCursor>();

        void Start()
        {
            foreach (ActorMover actor in MonoSingleton<MatchController>.I.actorsController.Actors)
            {
                PlayerNumber plNumber = actor.playerNumber;

                UIActorState actorUI = stateUiPrefab.DuplicateInstance();
                // Initialise has to come before SetPlayer, because SetPlayer relies on the
                // references and subscriptions that Initialise sets up. SetPlayer may deactivate
                // the clone if the player has no fighter.
                actorUI.Initialise();
                actorUI.SetPlayer(plNumber);
                // The cast gives the enum's numeric value, so player 2's panel is named after the
                // template with " PL2" appended.
                actorUI.name = stateUiPrefab.name + " PL" + (int)plNumber;

                if (MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled)
                {
                    TeamNumber teamNumber = MonoSingleton<GameController>.I.MatchConfigManager.GetTeamOfPlayer(plNumber);

                    // The index chooses the team's list, so statesList_teams needs an entry for
                    // every index this returns.
                    int teamIndex = PlayersManager.TeamNumberToIndex(teamNumber);

                    actorUI.transform.SetParent(statesList_teams[teamIndex]);
                }
                else
                {
                    actorUI.transform.SetParent(statesList_FFA);
                }

                uiActorStates.Add(actorUI);

                UIActorCursor cursorUI = cursorUiPrefab.DuplicateInstance();
                cursorUI.Initialise();
                cursorUI.SetPlayer(plNumber);
                cursorUI.name = cursorUiPrefab.name + " PL" + (int)plNumber;
                uiActorCursors.Add(cursorUI);

                UIActorHead actorHeadUI = headUiPrefab.DuplicateInstance();
                actorHeadUI.Initialise();
                actorHeadUI.SetPlayer(plNumber);
                actorHeadUI.name = headUiPrefab.name + " PL" + (int)plNumber;
                uiActorHeads.Add(actorHeadUI);
            }

            // The templates are hidden only after the loop, so just the per-player copies remain
            // visible.
            stateUiPrefab.gameObject.SetActive(false);
            cursorUiPrefab.gameObject.SetActive(false);
            headUiPrefab.gameObject.SetActive(false);

            // Both team panels are set up whether or not teams are enabled.
            teamState1.Initialise();
            teamState1.SetTeam(TeamNumber.One);
            teamState2.Initialise();
            teamState2.SetTeam(TeamNumber.Two);

            MonoSingleton<MatchController>.I.onResetMatch += HandleResetMatch;
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate += HandlePlayersConnectionUpdate;
        }

        private void OnDestroy()
        {
            // Removes the connection handler, so connection changes no longer reach this destroyed
            // HUD.
            MonoSingleton<GameController>.I.ConnectionsManager.OnPlayersConnectionUpdate -= HandlePlayersConnectionUpdate;
        }

        void HandlePlayersConnectionUpdate()
        {
            // Each element rereads its colors, cursors and panels through RefreshColor and head
            // tags through RefreshColors.
            uiActorStates.ForEach(ui => ui.RefreshColor());
            uiActorCursors.ForEach(ui => ui.RefreshColor());
            uiActorHeads.ForEach(ui => ui.RefreshColors());
        }

        void HandleResetMatch()
        {
            foreach (UIActorState ui in uiActorStates)
            {
                ui.ResetMatch();
            }

            teamState1.ResetMatch();
            teamState2.ResetMatch();
        }
    }
}
