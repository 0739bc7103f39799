/*
 * Holds the match setup chosen before play (game mode and arena in a MatchConfig) and reads or
 * writes per-player choices, character and team, on the PlayerConfig objects that the connections
 * manager owns. Team queries scan every playing player on each call, so their results follow the
 * current assignments. A game mode must be selected before TeamsAreEnabled or
 * HasEnoughPlayersForThisMode is read, since both dereference matchConfig.gmConfig.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace WeldeMex
{
    public class MatchConfigManager : MonoBehaviour
    {
        [Header("Current Data"), SerializeField]
        public MatchConfig matchConfig;

        public void SelectGameMode(GameModeConfig config)
        {
            matchConfig.gmConfig = config;
        }

        public void SelectArena(ArenaConfig config)
        {
            matchConfig.arenaConfig = config;
        }

        /// <summary>
        /// Delegates to the connections manager; IsPlayerConnected treats a null result as not
        /// connected, while SelectCharacter and SelectTeam write to the result without a check.
        /// </summary>
        public PlayerConfig GetPlayerConfig(PlayerNumber playerNumber)
        {
            return GameController.I.ConnectionsManager.GetPlayerConfig(playerNumber);
        }

        public void SelectCharacter(PlayerNumber plNumber, CharacterConfig cCfg)
        {
            var plConfig = GetPlayerConfig(plNumber);
            plConfig.chosenCharacter = cCfg;
        }

        /// <summary>
        /// Every playing player ends up on NONE, which GetPlayersOfTeam(TeamNumber.NONE) then
        /// counts.
        /// </summary>
        public void ResetTeams()
        {
            foreach (var plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
            {
                plConfig.teamNumber = TeamNumber.NONE;
            }
        }

        public void SelectTeam(PlayerNumber plNumber, TeamNumber teamNumber)
        {
            var plConfig = GetPlayerConfig(plNumber);
            plConfig.teamNumber = teamNumber;
        }

        public bool TeamsAreEnabled
        {
            get { return matchConfig.gmConfig.teamsEnabled; }
        }

        public TeamConfig GetTeamConfig(TeamNumber teamNumber)
        {
            return matchConfig.teamConfigs[PlayersManager.TeamNumberToIndex(teamNumber)];
        }

        public TeamNumber GetTeamOfPlayer(PlayerNumber playerNumber)
        {
            return GetPlayerConfig(playerNumber).teamNumber;
        }

        /// <summary>
        /// Lazy iterator: the player list is read again each time the result is enumerated, so
        /// callers see the team numbers current at that moment.
        /// </summary>
        public IEnumerable<PlayerNumber> GetPlayersOfTeam(TeamNumber teamNumber)
        {
            foreach (var plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
            {
                if (plConfig.teamNumber == teamNumber)
                    yield return plConfig.PlayerNumber;
            }
        }

        /// <summary>
        /// Counts the members of each configured team in index order. The strict less-than keeps
        /// the earliest team on ties, so counts of 2, 1, 1 pick the team at index 1. With no team
        /// configs the result stays NONE.
        /// </summary>
        public TeamNumber GetTeamWithLeastPlayers()
        {
            TeamNumber result = TeamNumber.NONE;

            int currentMin = int.MaxValue;
            for (int i = 0; i < matchConfig.teamConfigs.Count; i++)
            {
                var teamNum = PlayersManager.IndexToTeamNumber(i);
                int playersInTeam = GetPlayersOfTeam(teamNum).Count();
                if (playersInTeam < currentMin)
                {
                    result = teamNum;
                    currentMin = playersInTeam;
                }
            }

            return result;
        }

        public bool IsPlayerConnected(PlayerNumber plNumber)
        {
            PlayerConfig plConfig = GetPlayerConfig(plNumber);
            return plConfig != null && plConfig.IsConnected;
        }

        public bool HasEnoughPlayersForThisMode()
        {
            int totalPlayers = GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs().Count();

            if (TeamsAreEnabled)
                return totalPlayers >= GameController.I.UnlockData.MinPlayersForTeamPlay;
            else
                return totalPlayers >= GameController.I.UnlockData.MinPlayersForFFAPlay;
        }

        /// <summary>
        /// True only when teams One and Two each have at least one playing player; other team
        /// numbers are not checked.
        /// </summary>
        public bool HasEnoughPlayersInTeams()
        {
            var playerConfigs = GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs().ToList();

            return playerConfigs.Any(pc => pc.teamNumber == TeamNumber.One) && playerConfigs.Any(pc => pc.teamNumber == TeamNumber.Two);
        }
    }
}
