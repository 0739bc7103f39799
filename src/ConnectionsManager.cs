/*
 * Keeps a PlayerConfig for every player that has connected and answers lookups on them. Connect
 * and disconnect notices come from AirConsoleMessagesManager's static events, which are subscribed
 * in Awake and removed in OnDestroy. They are re-raised as this class's events with the player
 * index, each followed by OnPlayersConnectionUpdate. Configs are not removed on disconnect; the
 * playing-player enumerations filter them instead and cap the count at UnlockData.MaxPlayers.
 */
using System.Collections.Generic;
using System.Linq;
using WeldeMex.Air;
using UnityEngine;

namespace WeldeMex
{
    public class ConnectionsManager : MonoBehaviour
    {
        public System.Action<int> OnPlayerConnect;
        public System.Action<int> OnPlayerDisconnect;
        public System.Action OnPlayersConnectionUpdate;

        /// <summary>
        /// Kept in order of first connection, with test configs appended after; this order decides
        /// who plays when more players qualify than the cap allows.
        /// </summary>
        private List<PlayerConfig> allPlayerConfigs = new List<PlayerConfig>();

        public void Awake()
        {
            AirConsoleMessagesManager.onPlayerConnect += HandlePlayerConnect;
            AirConsoleMessagesManager.onPlayerDisconnect += HandlePlayerDisconnect;
        }

        private void OnDestroy()
        {
            AirConsoleMessagesManager.onPlayerConnect -= HandlePlayerConnect;
            AirConsoleMessagesManager.onPlayerDisconnect -= HandlePlayerDisconnect;
        }
        public void HandlePlayerConnect(WeldeMex.Air.AirConsoleMessagesManager.SynchPlayer synchPlayer, bool isNewPlayer)
        {
            PlayerConfig pConfig = null;
            // A new player gets a config with no character and no team; a returning one is matched
            // by player index, and First throws if none matches.
            if (isNewPlayer)
            {
                pConfig = new PlayerConfig { syncPlayer = synchPlayer, chosenCharacter = null, teamNumber = TeamNumber.NONE };
                allPlayerConfigs.Add(pConfig);
            }
            else
            {
                pConfig = allPlayerConfigs.First(pc => pc.PlayerIndex == synchPlayer.plIndex);
            }

            OnPlayerConnect.Trigger(synchPlayer.plIndex);
            OnPlayersConnectionUpdate.Trigger();
        }

        public void HandlePlayerDisconnect(WeldeMex.Air.AirConsoleMessagesManager.SynchPlayer synchPlayer)
        {
            // The config stays in the list, so a returning player's connect finds it again.
            OnPlayerDisconnect.Trigger(synchPlayer.plIndex);
            OnPlayersConnectionUpdate.Trigger();
        }

        public PlayerNumber GetPlayerNumberByConnectionIndex(int connIndex)
        {
            return allPlayerConfigs.FirstOrDefault(pc => pc.ConnectionIndex == connIndex).PlayerNumber;
        }

        /// <summary>
        /// These lookups return the first match in list order, or null when none matches.
        /// </summary>
        public PlayerConfig GetPlayerConfigByConnectionIndex(int connIndex)
        {
            return allPlayerConfigs.FirstOrDefault(pc => pc.ConnectionIndex == connIndex);
        }

        public PlayerConfig GetPlayerConfigByDeviceID(int deviceId)
        {
            return allPlayerConfigs.FirstOrDefault(pc => pc.DeviceID == deviceId);
        }

        public PlayerConfig GetPlayerConfig(PlayerNumber plNumber)
        {
            return allPlayerConfigs.FirstOrDefault(pc => pc.PlayerNumber == plNumber);
        }
        public PlayerConfig GetPlayerConfigByPlayerIndex(int plIndex)
        {
            return allPlayerConfigs.FirstOrDefault(pc => pc.PlayerIndex == plIndex);
        }

        /// <summary>
        /// Every config in the list, not only the new ones, is flagged as a debug player and given
        /// its list position: with 1 existing and 2 test configs, debugPlIndex becomes 0, 1 and 2.
        /// </summary>
        public void InitialiseTestPlayerConfigs(List<PlayerConfig> testPlayerConfigs)
        {
            allPlayerConfigs.AddRange(testPlayerConfigs);
            for (int i = 0; i < allPlayerConfigs.Count; i++)
            {
                allPlayerConfigs[i].isDebugPlayer = true;
                allPlayerConfigs[i].debugPlIndex = i;
            }
        }

        /// <summary>
        /// Lazily yields connected, non-waiting configs in list order until MaxPlayers have been
        /// yielded; skipped configs do not count. With a cap of 4 and six eligible configs, only
        /// the first four come out. The cap is read again at each step, and changing the list
        /// during enumeration makes List throw.
        /// </summary>
        public IEnumerable<PlayerConfig> GetAllPlayingPlayerConfigs()
        {
            int nPlayingPlayers = 0;
            foreach (var pConfig in allPlayerConfigs)
            {
                if (nPlayingPlayers == GameController.I.UnlockData.MaxPlayers)
                    break;

                if (!pConfig.IsConnected || pConfig.IsWaiting)
                    continue;

                nPlayingPlayers++;

                yield return pConfig;
            }
        }

        /// <summary>
        /// Like GetAllPlayingPlayerConfigs, but keeps disconnected players and skips only those
        /// waiting.
        /// </summary>
        public IEnumerable<PlayerConfig> GetAllPlayersThatShouldPlay()
        {
            int nPlayingPlayers = 0;
            foreach (var pConfig in allPlayerConfigs)
            {
                if (nPlayingPlayers == GameController.I.UnlockData.MaxPlayers)
                    break;

                if (pConfig.IsWaiting)
                    continue;

                nPlayingPlayers++;

                yield return pConfig;
            }
        }
        

        /// <summary>
        /// The player at connection index 0, or null if there is none.
        /// </summary>
        public PlayerConfig GetMainPlayerConfig()
        {
            return GetPlayerConfigByConnectionIndex(0);
        }
    }
}
