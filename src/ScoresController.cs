/*
 * Keeps per-player scores and, in team modes, per-team scores for a match. Scores change only
 * through actor deaths during play. The controller hooks each spawned actor's death event, applies
 * the mode's kill, death or suicide amounts, recomputes the current leader and raises update
 * events. A match reset sets every score back to the mode's initial score and raises reset events,
 * and MatchController reads PlayerStates and TeamStates to decide when the match ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldeMex
{
    public class ScoresController : MonoBehaviour
    {
        public System.Action<TeamNumber, int> onTeamScoreUpdate;
        public System.Action<TeamNumber> onTeamScoreReset;
        public System.Action<PlayerNumber, int> onPlayerScoreUpdate;
        public System.Action<PlayerNumber> onPlayerScoreReset;

        /// <summary>
        /// Current sole leader, or NONE when the top score is shared or after a reset.
        /// </summary>
        PlayerNumber winningPlayerNumber;
        TeamNumber winningTeamNumber;

        Dictionary<PlayerNumber, PlayerState> playerStates = new Dictionary<PlayerNumber, PlayerState>();
        Dictionary<TeamNumber, TeamState> teamStates = new Dictionary<TeamNumber, TeamState>();

        /// <summary>
        /// Team states are built only when teams are enabled, from the teams players hold at this
        /// moment, so a team chosen after this call has no state entry.
        /// </summary>
        public void Initialise(MatchConfig matchConfig)
        {
            SetupPlayerStates(matchConfig);
            SetupTeamStates(matchConfig);

            MatchController.I.onResetMatch += HandleResetMatch;

            // Hooks the death event of each actor spawned after this point; actors spawned earlier
            // are not hooked.
            MatchController.I.actorsController.onActorSpawned += (a) =>
            {
                a.onDeath += HandleActorDeath;
            };
        }

        public void HandleResetMatch()
        {
            var matchConfig = GameController.I.MatchConfig;

            foreach (var ps in playerStates)
            {
                ps.Value.currentScore = matchConfig.gmConfig.initialScore;
                onPlayerScoreReset.Trigger(ps.Value.playerNumber);
            }

            foreach (var ts in teamStates)
            {
                ts.Value.currentScore = matchConfig.gmConfig.initialScore;
                onTeamScoreReset.Trigger(ts.Value.teamNumber);
            }

            winningPlayerNumber = PlayerNumber.NONE;
            winningTeamNumber = TeamNumber.NONE;
        }

        void HandleActorDeath(ActorMover actor)
        {
            // Deaths outside play, such as during the prepare delay or after the end, change no
            // score.
            if (!MatchController.I.IsPlaying)
                return;

            var deadPlayerNumber = actor.playerNumber;
            var killerPlayerNumber = actor.Life.KillerPlayer;

            // A self-kill applies scorePerSuicide once to that player. Any other death gives the
            // killer scorePerKill and the victim scorePerDeath, for example +1 and -1.
            if (killerPlayerNumber == actor.playerNumber)//suicide
            {
                ChangeScore(deadPlayerNumber, GameController.I.MatchConfig.gmConfig.scorePerSuicide);
            }
            else
            {
                ChangeScore(killerPlayerNumber, GameController.I.MatchConfig.gmConfig.scorePerKill);
                ChangeScore(deadPlayerNumber, GameController.I.MatchConfig.gmConfig.scorePerDeath);
            }
        }

        /// <summary>
        /// In team modes the same delta goes to the player's current team, so a team total is the
        /// initial score plus the deltas from its members' events.
        /// </summary>
        void ChangeScore(PlayerNumber plNumber, int deltaScore)
        {
            var teamNum = GameController.I.MatchConfigManager.GetTeamOfPlayer(plNumber);

            if (GameController.I.MatchConfigManager.TeamsAreEnabled)
            {
                teamStates[teamNum].currentScore += deltaScore;
            }

            playerStates[plNumber].currentScore += deltaScore;

            // The leader is the first entry with the top score, cleared to NONE when more than one
            // share it: 3, 3 and 1 give NONE, while 4, 3 and 1 give the first.
            int maxPlayerScore = playerStates.Max(ps => ps.Value.currentScore);
            int playersInFirstPlace = playerStates.Values.Count(ps => ps.currentScore == maxPlayerScore);
            winningPlayerNumber = playerStates.First(ps => ps.Value.currentScore == maxPlayerScore).Key;
            if (playersInFirstPlace > 1)
                winningPlayerNumber = PlayerNumber.NONE;

            // Events carry the change, not the new total; listeners read totals through
            // GetPlayerScore or GetTeamScore.
            onPlayerScoreUpdate.Trigger(plNumber, deltaScore);

            if (GameController.I.MatchConfigManager.TeamsAreEnabled)
            {
                int maxTeamScore = teamStates.Max(ts => ts.Value.currentScore);
                int teamsInFirstPlace = teamStates.Values.Count(ts => ts.currentScore == maxTeamScore);
                winningTeamNumber = teamStates.First(ts => ts.Value.currentScore == maxTeamScore).Key;
                if (teamsInFirstPlace > 1)
                    winningTeamNumber = TeamNumber.NONE;

                onTeamScoreUpdate.Trigger(teamNum, deltaScore);
            }
        }

        public IEnumerable<PlayerState> PlayerStates { get { return playerStates.Values; } }

        public PlayerState GetPlayerState(PlayerNumber plNumber)
        {
            return playerStates[plNumber];
        }

        void SetupPlayerStates(MatchConfig matchConfig)
        {
            foreach (var plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
            {
                var plNumber = plConfig.PlayerNumber;

                // Existing entries are kept, so a second call only adds players not seen before.
                if (!playerStates.ContainsKey(plNumber))
                {
                    playerStates[plNumber] = new PlayerState()
                    {
                        playerNumber = plNumber,
                        currentScore = matchConfig.gmConfig.initialScore,
                    };
                }
            }
        }

        public int GetPlayerScore(PlayerNumber playerNumber)
        {
            return playerStates[playerNumber].currentScore;
        }

        public IEnumerable<TeamState> TeamStates { get { return teamStates.Values; } }

        void SetupTeamStates(MatchConfig matchConfig)
        {
            if (matchConfig.gmConfig.teamsEnabled)
            {
                foreach (var plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
                {
                    var teamNum = plConfig.teamNumber;

                    // One entry per distinct team among playing players. A team with no players
                    // has no state, and players left at NONE give NONE its own entry.
                    if (!teamStates.ContainsKey(teamNum))
                    {
                        teamStates[teamNum] = new TeamState()
                        {
                            teamNumber = teamNum,
                            currentScore = matchConfig.gmConfig.initialScore,
                        };
                    }
                }
            }
        }

        public TeamState GetTeamState(TeamNumber teamNumber)
        {
            return teamStates[teamNumber];
        }

        public int GetTeamScore(TeamNumber teamNumber)
        {
            return teamStates[teamNumber].currentScore;
        }

        /// <summary>
        /// Always false in team modes; IsWinning(TeamNumber) mirrors this for free-for-all.
        /// </summary>
        public bool IsWinning(PlayerNumber plNumber)
        {
            if (GameController.I.MatchConfigManager.TeamsAreEnabled)
            {
                return false;
            }
            else
            {
                return plNumber == winningPlayerNumber;
            }
        }

        public bool IsWinning(TeamNumber teamNumber)
        {
            if (!GameController.I.MatchConfigManager.TeamsAreEnabled)
            {
                return false;
            }
            else
            {
                return teamNumber == winningTeamNumber;
            }
        }
    }
}
