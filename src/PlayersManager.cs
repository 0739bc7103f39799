/*
 * Chooses the colours and labels that identify players and teams, and converts the player and team
 * enums to and from zero-based list indexes. GetIdentificationColor picks the disconnected colour
 * first, then a team colour when the game mode enables teams, and otherwise a per-connection
 * colour. The name-string methods pair those colours with names through TagWithHTMLColor. Player
 * and team state is read from the GameController singleton's managers.
 */
using System.Collections.Generic;
using WeldeMex.UI;
using UnityEngine;

namespace WeldeMex
{
    public class PlayersManager : MonoBehaviour
    {
        /// <summary>
        /// Indexed by a player's connection index, not by player number.
        /// </summary>
        [SerializeField]
        private List<Color> playerColors;

        [SerializeField]
        private Color disconnectedColor;

        [SerializeField]
        private List<Color> teamColors;

        public PlayersManager()
        {
        }

        private Color GetPlayerColor(PlayerNumber pNumber)
        {
            PlayerConfig playerConfig = MonoSingleton<GameController>.I.MatchConfigManager.GetPlayerConfig(pNumber);
            // A connection index of -1 marks a player with no connection.
            if (playerConfig.ConnectionIndex == -1)
            {
                return disconnectedColor;
            }
            return playerColors[playerConfig.ConnectionIndex];
        }

        public Color GetTeamColor(TeamNumber tNumber)
        {
            return teamColors[TeamNumberToIndex(tNumber)];
        }

        public Color GetIdentificationColor(ActorMover actor)
        {
            return GetIdentificationColor(actor.playerNumber);
        }

        public Color GetIdentificationColor(PlayerNumber plNumber)
        {
            // Disconnected players get disconnectedColor even when teams are enabled.
            if (!MonoSingleton<GameController>.I.MatchConfigManager.IsPlayerConnected(plNumber))
            {
                return disconnectedColor;
            }
            if (MonoSingleton<GameController>.I.MatchConfig.gmConfig.teamsEnabled)
            {
                TeamNumber teamOfPlayer = MonoSingleton<GameController>.I.MatchConfigManager.GetTeamOfPlayer(plNumber);
                return GetTeamColor(teamOfPlayer);
            }
            return GetPlayerColor(plNumber);
        }

        public string GetColoredPlayerNameString(PlayerNumber plNumber)
        {
            // Goes through the GameController's PlayersManager rather than this instance, so
            // colours come from whichever PlayersManager that returns.
            Color color = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);
            string playerName = string.Empty;
            PlayerConfig playerConfig = MonoSingleton<GameController>.I.ConnectionsManager.GetPlayerConfig(plNumber);
            // Players who are not connected, or who are still waiting, get an empty name, so the
            // result carries only the colour tags.
            if (!playerConfig.IsConnected || playerConfig.IsWaiting)
            {
                playerName = string.Empty;
            }
            else
            {
                playerName = MonoSingleton<GameController>.I.PlayersManager.GetPlayerName(plNumber);
            }
            return playerName.TagWithHTMLColor(color);
        }

        public string GetColoredTeamNameString(TeamNumber teamNumber)
        {
            string teamName = MonoSingleton<GameController>.I.MatchConfigManager.GetTeamConfig(teamNumber).teamName;
            Color teamColor = MonoSingleton<GameController>.I.PlayersManager.GetTeamColor(teamNumber);
            return teamName.TagWithHTMLColor(teamColor);
        }

        public string GetPlayerName(PlayerNumber plNumber)
        {
            // Without the UIRemoteNavigationManager singleton, the enum value's own name is used.
            if (MonoSingleton<UIRemoteNavigationManager>.I == null)
            {
                return plNumber.ToString();
            }
            return MonoSingleton<UIRemoteNavigationManager>.I.GetPlayerName(plNumber);
        }

        public static int PlayerNumberToIndex(PlayerNumber playerNumber)
        {
            // Player numbers start at 1: an enum value of 1 maps to index 0, and
            // IndexToPlayerNumber reverses the shift.
            return (int)(playerNumber - 1);
        }

        public static PlayerNumber IndexToPlayerNumber(int index)
        {
            return (PlayerNumber)(index + 1);
        }

        public static int TeamNumberToIndex(TeamNumber teamNumber)
        {
            // NONE maps to -1, and IndexToTeamNumber maps -1 back to NONE; other values shift down
            // by one, like player numbers.
            if (teamNumber == TeamNumber.NONE)
            {
                return -1;
            }
            return (int)(teamNumber - 1);
        }

        public static TeamNumber IndexToTeamNumber(int index)
        {
            if (index == -1)
            {
                return TeamNumber.NONE;
            }
            return (TeamNumber)(index + 1);
        }
    }
}
