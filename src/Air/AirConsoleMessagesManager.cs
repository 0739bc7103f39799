/*
 * Bridges AirConsole phone controllers and the game by keeping one SynchPlayer record per device
 * that has ever connected. Each record maps its device to a connection index, with index 0 being
 * the main player. AirConsole connect, disconnect and message events update these records,
 * recompute indices in RefreshConnectionIndices and raise the static delegates. Static methods
 * called by game code change the shared currentSectionName or a record, then sync one phone or
 * broadcast to every connected, non-waiting one. Awake destroys later copies once callbacks are
 * registered, and Update retries registration until AirConsole.instance exists. Those static
 * methods dereference instance, so registration must have happened first.
 */
using WeldeMex;
using WeldeMex.UI;
using NDream.AirConsole;
using Newtonsoft.Json.Linq;
using SmartLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace WeldeMex.Air
{
    public class AirConsoleMessagesManager : MonoBehaviour
    {

        private const string SECTION_SPLASHSCREEN = "SplashScreen";
        private const string SECTION_HOME = "Home";
        private const string SECTION_LOADING = "Loading";
        private const string SECTION_INMATCH = "InMatch";
        private const string SECTION_PAUSE = "Pause";
        private const string SECTION_MOVESET = "Moveset";
        private const string SECTION_CONTROLLERS = "Controllers";
        private const string SECTION_RESUME = "Resume";
        private const string SECTION_PLAYAGAIN = "PlayAgain";
        public static OnMessageInMenu onMessageInMenu;
        public static OnPlayerDisconnect onPlayerDisconnect;
        public static OnPlayerConnect onPlayerConnect;
        public static OnPremiumEnabled onPremiumEnabled;
        public delegate void OnMessageInMenu(int connIndex, string action, string val);
        public delegate void OnPlayerConnect(AirConsoleMessagesManager.SynchPlayer synchPlayer, bool newPlayer);
        public delegate void OnPlayerDisconnect(AirConsoleMessagesManager.SynchPlayer synchPlayer);
        public delegate void OnPremiumEnabled();
        /// <summary>
        /// NONE is -1 and reaches phones as that integer, because Synch casts teamIndex to int.
        /// </summary>
        public enum TeamIndex
        {
            Red,
            Blue,
            NONE = -1

        }

        /// <summary>
        /// One record per device id. originalConnectionIndex is fixed at first connection and
        /// equals the record's position in allPlayers. currentConnectionIndex is -1 while the
        /// device is disconnected or waiting.
        /// </summary>
        [Serializable]
        public class SynchPlayer
        {

            // Player specific
            public bool isConnected;
            /// <summary>
            /// Set when a device joins during play or is disconnected when a match loads. Such a
            /// device gets index -1 and the "WaitForEnd" section until PageChanged("Home") clears
            /// it.
            /// </summary>
            public bool isWaiting;
            public int device_id;
            public bool ready;
            public TeamIndex teamIndex;
            public int fighterIndex;
            public string mainPlayerName;

            /// <summary>
            /// Filled by UpdateSynch from AirConsole's controller device count, not from the number
            /// of records.
            /// </summary>
            public int numPlayers;
            public int arenaIndex;

            // General
            public int originalConnectionIndex = -1;
            public int currentConnectionIndex = -1;
            public bool music = true;
            public bool sound = true;

            public SynchPlayer() { }

            public int plIndex { get { return originalConnectionIndex; } }

            /// <summary>
            /// Copies the main player's shared settings so every phone shows the same music, sound,
            /// arena and main name.
            /// </summary>
            public void CopyGeneralValueFrom(SynchPlayer fromPlayer)
            {
                this.music = fromPlayer.music;
                this.sound = fromPlayer.sound;
                this.arenaIndex = fromPlayer.arenaIndex;
                this.mainPlayerName = fromPlayer.mainPlayerName;
            }

            public void Synch()
            {
                // Disconnected records are skipped, so resetting or syncing them never sends a
                // message.
                if (!isConnected) return;

                var sync_data = new
                {
                    ready = ready,
                    music = music,
                    sound = sound,
                    numPlayers = numPlayers,
                    arenaIndex = arenaIndex,
                    fighterIndex = fighterIndex,
                    teamIndex = (int)teamIndex,
                    mainName = mainPlayerName,
                };

                var message = new
                {
                    action = "sync",
                    value = sync_data
                };

                AirConsole.instance.Message(device_id, message);
            }
        }

        /// <summary>
        /// Records are only ever added, never removed, so a reconnecting device finds its old
        /// record by device id.
        /// </summary>
        private List<SynchPlayer> allPlayers = new List<SynchPlayer>();



        private static AirConsoleMessagesManager instance;
        public static bool systemActive;
        /// <summary>
        /// Static, so it stays set across instances. Once it is set, every later Awake destroys its
        /// own GameObject.
        /// </summary>
        private static bool instanced;

        void Awake()
        {
            if (!instanced)
                InitialiseCallbacks();
            else
                GameObject.Destroy(this.gameObject);
        }

        void Update()
        {
            // Polls each frame because AirConsole.instance may not exist yet when Awake runs.
            if (!instanced && AirConsole.instance != null)
                InitialiseCallbacks();
        }

        private void InitialiseCallbacks()
        {
            if (AirConsole.instance == null) return;
            AirConsole.instance.onConnect += OnConnect;
            AirConsole.instance.onDisconnect += OnDisconnect;
            AirConsole.instance.onMessage += OnMessage;
            AirConsole.instance.onPremium += OnPremium;

            systemActive = true;

            instance = this;
            instanced = true;
        }

        private void LogCurrentConnectedIndices()
        {
            foreach (var p in allPlayers)
            {
                if (p.isConnected)
                {
                    Debug.Log("Current connection " + p.currentConnectionIndex + " tied to device " + p.device_id);
                }
            }
        }

        private void UpdateSynch()
        {
            // Counts controller devices reported by AirConsole, which can differ from
            // allPlayers.Count once devices have left.
            int numPlayers = AirConsole.instance.GetControllerDeviceIds().Count;
            var mainPl = GetMainPlayer();
            var plMainConfig = GameController.I.ConnectionsManager.GetMainPlayerConfig();


            if (plMainConfig != null && mainPl != null) mainPl.mainPlayerName = plMainConfig.PlayerName;

            for (int i = 0; i < allPlayers.Count; i++)
            {
                var pl = allPlayers[i];
                pl.numPlayers = numPlayers;
                // Every record without index 0 copies the main player's settings, including
                // disconnected and waiting records.
                if (mainPl != null && pl.currentConnectionIndex != 0) pl.CopyGeneralValueFrom(mainPl);
                pl.Synch();

                // Runs once per record, so while on the loading screen before the first match,
                // ready_first_match can be broadcast several times in one call.
                if (AreWeInLoadingScreen())
                    CheckSendFirstMatchReady();
            }
        }

        virtual protected void OnConnect(int device_id)
        {
            ConnectionDone(device_id);
        }

        void ConnectionDone(int device_id)
        {

            // Marks all connected controllers as active players so ConvertDeviceIdToPlayerNumber
            // can map this device.
            AirConsole.instance.SetActivePlayers(-1);


            // Force refresh of ids
            int newConnectionIndex = AirConsole.instance.ConvertDeviceIdToPlayerNumber(device_id);

            Debug.Log("Connecting device with newIndex " + newConnectionIndex);

            var p = (SynchPlayer)null;
            var newPlayer = false;

            // A known device reuses its record, keeping its original index and settings. Its
            // current index is then recomputed together with all the others.
            if (allPlayers.Any(pl => pl.device_id == device_id))
            {
                // We've already synched
                p = allPlayers.First(pl => pl.device_id == device_id);
                p.currentConnectionIndex = newConnectionIndex;
                p.isConnected = true;
                RefreshConnectionIndices();
            }
            else
            {
                // Need new connection

                // Check if we already have newConnectionIndex available (means something got messed up and current player has wrong connectionIndex!
                bool needsRefresh = false;
                // If another record already holds the index just given to this device, that record
                // is re-queried from its own device id and reassigned before the new record is
                // added.
                if (allPlayers.Any(pc => pc.currentConnectionIndex == newConnectionIndex))
                {
                    var playerWrongCurrentConnIndex = allPlayers.First(pc => pc.currentConnectionIndex == newConnectionIndex);
                    Debug.Log("Player originalConnectionIndex " + playerWrongCurrentConnIndex.originalConnectionIndex + " was wrong!");
                    int supposedCorrectConnIndex = AirConsole.instance.ConvertDeviceIdToPlayerNumber(playerWrongCurrentConnIndex.device_id);
                    Debug.Log("Should be instead " + supposedCorrectConnIndex);
                    playerWrongCurrentConnIndex.currentConnectionIndex = supposedCorrectConnIndex;
                    needsRefresh = true;
                }

                p = new SynchPlayer()
                {
                    device_id = device_id,
                    teamIndex = TeamIndex.NONE

                };
                // With no removals, the list count at this point is the new record's position in
                // the list.
                p.originalConnectionIndex = allPlayers.Count;
                p.currentConnectionIndex = newConnectionIndex;
                p.isConnected = true;
                allPlayers.Add(p);
                newPlayer = true;

                // The refresh runs after the add so the new record also gets its index recomputed.
                if (needsRefresh) RefreshConnectionIndices();

                UpdateSynch();
            }

            // Waiting is sticky for known devices. A new device becomes waiting only when the
            // current section is a play section. Example: in "Pause", a new device is given index
            // -1 and is told "WaitForEnd".
            p.isWaiting = p.isWaiting || (newPlayer && CurrentSectionIsDuringPlay);

            if (p.isWaiting)
            {
                p.currentConnectionIndex = -1;
            }

            // PageChanged with an index also overwrites the shared currentSectionName with
            // "InitialPage", so only the first device connecting while on the splash screen takes
            // this branch.
            if (currentSectionName == SECTION_SPLASHSCREEN)
            {
                // Sent to the index p holds now, which the refresh above may have shifted.
                PageChanged("InitialPage", p.currentConnectionIndex);
            }

            // Tells only this phone its index and the section it should show.
            var unicast = new
            {
                action = "connection_successful",
                value = new
                {
                    playerIndex = p.currentConnectionIndex,
                    section = GetCurrentPlayerSection(p),

                }
            };
            AirConsole.instance.Message(device_id, unicast);

            // newPlayer is false on reconnection, so listeners can tell a returning device from a
            // fresh one.
            if (onPlayerConnect != null)
                onPlayerConnect(p, newPlayer);
        }

        protected virtual void OnPremium(int device_id)
        {
            if (onPremiumEnabled != null)
                onPremiumEnabled();
        }
        virtual protected void OnDisconnect(int device_id)
        {
            // Disconnects from unknown devices are ignored. Known records are kept for
            // reconnection, with their ready flag cleared.
            var p = allPlayers.FirstOrDefault(pl => pl.device_id == device_id);
            if (p != null)
            {
                p.currentConnectionIndex = -1;
                p.isConnected = false;
                p.ready = false;
                RefreshConnectionIndices();

                if (onPlayerDisconnect != null)
                    onPlayerDisconnect(p);
            }
        }


        /// <summary>
        /// Works in two passes over all records. The first pass finds the lowest index among
        /// active, non-waiting records and whether any of them holds 0. The second pass, when
        /// nobody holds 0, shifts every positive index down by that lowest value so the lowest
        /// active device becomes the main player. Example: active indices 2 and 3 become 0 and 1.
        /// Disconnected records keep -1, and waiting records are forced to -1 in both passes, so
        /// they can never become the main player.
        /// </summary>
        void RefreshConnectionIndices()
        {
            AirConsole.instance.SetActivePlayers(-1);

            // Players might have been reassigned so refresh

            bool mainPlayerPresent = false;
            // Stays at int.MaxValue when no record is active. That case is harmless because no
            // active record then has a positive index to shift.
            int lowestActiveIndex = int.MaxValue;

            for (int i = 0; i < allPlayers.Count; i++)
            {
                // All active players were assigned a number which can't go lower than 0
                int newIndex = AirConsole.instance.ConvertDeviceIdToPlayerNumber(allPlayers[i].device_id);
                if (allPlayers[i].isWaiting)
                {
                    newIndex = -1;
                }

                if (newIndex != -1)
                {
                    lowestActiveIndex = Mathf.Min(lowestActiveIndex, newIndex);
                    Debug.Log("We have a player with conn index " + newIndex + " making papable " + lowestActiveIndex);
                }
                if (newIndex == 0)
                {
                    mainPlayerPresent = true;
                }
            }

            for (int i = 0; i < allPlayers.Count; i++)
            {
                // Force refresh of ids
                int newIndex = AirConsole.instance.ConvertDeviceIdToPlayerNumber(allPlayers[i].device_id);
                // Check if WE have main player active
                if (!mainPlayerPresent && newIndex > 0)
                {
                    newIndex = newIndex - lowestActiveIndex;
                }
                if (allPlayers[i].isWaiting)
                {
                    newIndex = -1;
                }

                Debug.Log("Assigned conn index " + newIndex + " to player with original " + allPlayers[i].originalConnectionIndex);

                allPlayers[i].currentConnectionIndex = newIndex;


                // Every record, including disconnected ones, is sent its new index and section.
                var msg = new
                {
                    action = "changed_player_index",
                    value = new
                    {
                        playerIndex = newIndex,
                        section = GetCurrentPlayerSection(allPlayers[i])
                    }

                };

                AirConsole.instance.Message(allPlayers[i].device_id, msg);
            }

            // Pushes the recomputed indices and shared settings to every connected phone.
            UpdateSynch();
        }
        // Messages from controllers

        void OnMessage(int device_id, JToken data)
        {

            // Messages without an action field are dropped before any lookup.
            if ((string)data["action"] == null)
                return;

            // AirConsole's mapping is only a fallback. A known record's current index takes
            // precedence, so a waiting device reports -1.
            int connIndex = AirConsole.instance.ConvertDeviceIdToPlayerNumber(device_id);


            var value = (string)data["value"];

            var p = allPlayers.FirstOrDefault(pl => pl.device_id == device_id);

            if (p != null) connIndex = p.currentConnectionIndex;


            switch ((string)data["action"])
            {

                case "change_setting":
                    // Only the main player may toggle settings. Other phones pick up the result
                    // through CopyGeneralValueFrom in UpdateSynch. This return also stops the
                    // message from reaching onMessageInMenu.
                    if (connIndex != 0) return;

                    var mainPl = GetMainPlayer();
                    if (value == "Music") mainPl.music = !mainPl.music;
                    if (value == "Sound") mainPl.sound = !mainPl.sound;

                    UpdateSynch();
                    break;
            }

            // Every other action, and the main player's change_setting, is forwarded with the
            // resolved connection index and the raw value string.
            if (onMessageInMenu != null)
                onMessageInMenu(connIndex, (string)data["action"], value);


        }


        /// <summary>
        /// Disconnected and waiting devices receive no broadcasts.
        /// </summary>
        void Broadcast(System.Object msg)
        {
            foreach (var p in allPlayers)
            {
                if (p.isConnected && !p.isWaiting)
                {
                    AirConsole.instance.Message(p.device_id, msg);
                }
            }
        }




        // Interactions with menu - static so easily accessible in GameController
        public static bool IsPremiumEnabled
        {
            // Returns false until at least one record exists. After that, it is true when
            // AirConsole lists any premium device.
            get
            {
                if (instance == null || instance.allPlayers.Count == 0) return false;
                return AirConsole.instance.GetPremiumDeviceIds().Count > 0;
            }
        }

        /// <summary>
        /// Returns an empty string with no instance or no records. It returns the localized
        /// "Missing-Player" text when no record holds that index.
        /// </summary>
        public static string PlayerNickname(int connIndex)
        {
            if (instance == null || instance.allPlayers.Count == 0) return string.Empty;

            var recordForConnIndex = instance.GetPlayerWithConnectionIndex(connIndex);

            if (recordForConnIndex != null)
                return AirConsole.instance.GetNickname(recordForConnIndex.device_id);

            return LanguageManager.Instance.GetTextValue("Missing-Player");
        }



        /// <summary>
        /// Static state shared by every method here. It drives CurrentSectionIsDuringPlay,
        /// AreWeInLoadingScreen and the section sent to phones.
        /// </summary>
        private static string currentSectionName = string.Empty;

        SynchPlayer GetMainPlayer()
        {
            return GetPlayerWithConnectionIndex(0);
        }

        /// <summary>
        /// Returns the first match only. Passing -1 can return any disconnected or waiting record.
        /// </summary>
        SynchPlayer GetPlayerWithConnectionIndex(int connIndex)
        {
            return allPlayers.FirstOrDefault(p => p.currentConnectionIndex == connIndex);
        }



        /// <summary>
        /// Devices that are disconnected when a match loads become waiting, so if they reconnect
        /// mid-match they get "WaitForEnd".
        /// </summary>
        public static void LoadingMatch(bool isFirstMatch)
        {
            currentSectionName = SECTION_INMATCH;

            foreach (var p in instance.allPlayers)
            {
                if (!p.isConnected)
                {
                    p.isWaiting = true;
                }
            }

            var message = new
            {
                action = isFirstMatch ? "loading_first_match" : "loading_match"

            };
            instance.Broadcast(message);
        }

        public static void StartMatch()
        {
            currentSectionName = SECTION_INMATCH;

            var message = new
            {
                action = "start_match"
            };
            instance.Broadcast(message);
        }
        public static void ReadyFirstMatch()
        {
            var message = new
            {
                action = "ready_first_match"
            };
            instance.Broadcast(message);
        }
        /// <summary>
        /// Expects some record to hold connIndex. The same holds for the other methods here that
        /// message or update a single index.
        /// </summary>
        public static void ReadyFirstMatch(int connIndex)
        {
            var message = new
            {
                action = "ready_first_match"
            };
            var player = instance.GetPlayerWithConnectionIndex(connIndex);
            AirConsole.instance.Message(player.device_id, message);
        }
        public static void EndMatch()
        {
            // Clearing the section ends the play sections, so devices connecting afterwards no
            // longer become waiting.
            currentSectionName = string.Empty;

            var message = new
            {
                action = "end_match"
            };
            instance.Broadcast(message);
        }

        /// <summary>
        /// "Resume" is stored as "InMatch", but the page broadcast keeps the caller's name. "Home"
        /// clears waiting on every record and recomputes indices so those devices can join. Before
        /// the first match, loading sections get a "_First" suffix on the broadcast page, for
        /// example "Loading" becomes "Loading_First".
        /// </summary>
        public static void PageChanged(string page)
        {
            currentSectionName = page;
            if (currentSectionName == SECTION_RESUME)
                currentSectionName = SECTION_INMATCH;

            if (currentSectionName == SECTION_HOME)
            {
                foreach (var p in instance.allPlayers)
                {
                    p.isWaiting = false;

                }
                instance.RefreshConnectionIndices();
            }

            if (AreWeInLoadingScreen() && !UIManager.I.FirstMatchPassed)
            {
                CheckSendFirstMatchReady();
                page = page + "_First";
            }


            var message = new
            {
                action = "page_changed",
                value = new
                {
                    page = page
                }
            };
            instance.Broadcast(message);
        }

        /// <summary>
        /// Broadcasts ready_first_match only while the first match has not passed and a
        /// MatchController exists.
        /// </summary>
        private static void CheckSendFirstMatchReady()
        {
            Debug.Log("Check send first match ready: MatchPassed? " + UIManager.I.FirstMatchPassed + " \n MatchController prepared? " + (MatchController.I != null));
            if (!UIManager.I.FirstMatchPassed && MatchController.I != null)
            {
                ReadyFirstMatch();
            }
        }

        /// <summary>
        /// Messages one device but still overwrites the shared section name. Unlike the broadcast
        /// overload, it does no Resume mapping, no Home handling and no "_First" suffix.
        /// </summary>
        public static void PageChanged(string page, int connIndex)
        {
            currentSectionName = page;
            var message = new
            {
                action = "page_changed",
                value = new
                {
                    page = page
                }
            };

            var player = instance.GetPlayerWithConnectionIndex(connIndex);
            AirConsole.instance.Message(player.device_id, message);
        }

        public static void ElementLocked(int connIndex)
        {
            var message = new
            {
                action = "element_locked"
            };
            var player = instance.GetPlayerWithConnectionIndex(connIndex);
            AirConsole.instance.Message(player.device_id, message);
        }

        public static void ElementPremium(int connIndex)
        {
            var message = new
            {
                action = "element_premium"
            };
            var player = instance.GetPlayerWithConnectionIndex(connIndex);
            AirConsole.instance.Message(player.device_id, message);
        }

        public static void SelectArena(int arenaIndex)
        {
            // From device connIndex = 0
            var mainPl = instance.GetPlayerWithConnectionIndex(0);
            mainPl.arenaIndex = arenaIndex;
            instance.UpdateSynch();
        }

        public static void SelectFighter(int connIndex, int fighterIndex)
        {
            // Fighter, team and ready choices are per player, so only that one phone is synced.
            var pl = instance.GetPlayerWithConnectionIndex(connIndex);
            pl.fighterIndex = fighterIndex;
            pl.Synch();
        }

        public static void SelectTeam(int connIndex, TeamIndex teamIndex)
        {
            var pl = instance.GetPlayerWithConnectionIndex(connIndex);
            pl.teamIndex = teamIndex;
            pl.Synch();
        }

        public static void SelectReadyState(int connIndex, bool ready)
        {
            var pl = instance.GetPlayerWithConnectionIndex(connIndex);
            pl.ready = ready;
            pl.Synch();
        }

        // Some player has synch problems, synch for him
        public static void Synch(int connIndex)
        {
            var pl = instance.GetPlayerWithConnectionIndex(connIndex);
            pl.Synch();
        }
        // Some player changed information, synch for all
        public static void SynchAll()
        {
            instance.UpdateSynch();
        }

        public static void ResetReady()
        {
            // Each record is cleared, but only connected devices get a sync message.
            foreach (var pl in instance.allPlayers)
            {
                pl.ready = false;
                pl.Synch();
            }
        }
        public static void ResetTeams()
        {
            foreach (var pl in instance.allPlayers)
            {
                pl.teamIndex = TeamIndex.NONE;
                pl.Synch();
            }
        }

        /// <summary>
        /// Being in any of these sections makes newly connecting devices wait until the section
        /// changes.
        /// </summary>
        bool CurrentSectionIsDuringPlay
        {
            get
            {

                return
                currentSectionName == SECTION_INMATCH
                || currentSectionName == SECTION_PLAYAGAIN
                || currentSectionName == SECTION_PAUSE
                || currentSectionName == SECTION_RESUME
                || currentSectionName == SECTION_MOVESET
                || currentSectionName == SECTION_CONTROLLERS;
            }
        }

        /// <summary>
        /// Waiting devices always get "WaitForEnd". Otherwise, on the loading screen before the
        /// first match, this also may broadcast ready_first_match as a side effect.
        /// </summary>
        string GetCurrentPlayerSection(SynchPlayer player)
        {
            if (player.isWaiting) return "WaitForEnd";

            if (AreWeInLoadingScreen() && !UIManager.I.FirstMatchPassed)
            {
                CheckSendFirstMatchReady();
                return currentSectionName + "_First";
            }
            return currentSectionName;
        }

        /// <summary>
        /// True for the InMatch, Loading, Moveset and Controllers sections while no match has
        /// started. A missing MatchController counts as not started.
        /// </summary>
        public static bool AreWeInLoadingScreen()
        {
            if (!(currentSectionName == SECTION_INMATCH || currentSectionName == SECTION_LOADING || currentSectionName == SECTION_MOVESET || currentSectionName == SECTION_CONTROLLERS)) return false;

            if (MatchController.I != null && MatchController.I.IsMatchStarted) return false;

            return true;

        }
    }



}
