/*
 * Runs the character pick screen with one slot per character, one cursor per playing player, and a
 * per-player state holding a character index and a ready flag. Remote navigation events either
 * step a player's index through the list with wraparound or toggle ready after unlock checks, and
 * each change is sent back through UIRemoteNavigationManager. When a player is assigned, a slot
 * calls back through onAssigned, which moves that player's cursor and records the character in the
 * match config. Once every playing player is ready and the mode has enough players, it shows the
 * PlayMatch menu.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UICharactersSelectionArea : MonoBehaviour {
    #region Inspector
    public UICharacterSelectionSlot charSelectionUIPrefab;
    public UICharacterSelectionPlayerCursor playerCursorUIPrefab;
    #endregion

    #region private variables
    /// <summary>
    /// Slots are built in UnlockData.AllCharacters order, so a state's selectedCharacter is both a
    /// slot index and a character index.
    /// </summary>
    private List<UICharacterSelectionSlot> slots = new List<UICharacterSelectionSlot>();
    /// <summary>
    /// Cursors are created on demand by GetPlayerCursor and kept; RefreshUI hides the cursors of
    /// players who are not playing.
    /// </summary>
    private Dictionary<PlayerNumber, UICharacterSelectionPlayerCursor> cursors = new Dictionary<PlayerNumber, UICharacterSelectionPlayerCursor>();
    /// <summary>
    /// Entries are added by InitialisePlayerUI and never removed. Handlers index this directly, so
    /// they expect InitialisePlayerUI to have run for that player.
    /// </summary>
    private Dictionary<PlayerNumber, SelectionState> states = new Dictionary<PlayerNumber, SelectionState>();
    private bool initialised;
    private class SelectionState {
        public int selectedCharacter;
        public bool ready;
    }
    #endregion

    #region Mono
    /// <summary>
    /// Slots are built once. Each time the screen opens, every known player's pick and ready flag
    /// are cleared, then RefreshUI rebuilds the slot and cursor display for the current players.
    /// </summary>
    private void OnEnable() {
        if (!initialised) {
            Initialise();
        }
        ResetState();
        RefreshUI();
        GameController.I.ConnectionsManager.OnPlayersConnectionUpdate += HandlePlayersConnectionUpdate;
        GameController.I.ConnectionsManager.OnPlayerDisconnect += HandlePlayerDisconnect;

        UIRemoteNavigationManager.I.OnChangeFighter  += HandleChangeFighter;
        UIRemoteNavigationManager.I.OnPlayerReadyToggle += HandlePlayerReadyToggle;
        UIRemoteNavigationManager.I.OnPremiumEnabled += HandlePremiumEnabled;
    }

    /// <summary>
    /// Removes the same five handlers that OnEnable added, so a hidden screen no longer reacts to
    /// connection or navigation events.
    /// </summary>
    private void OnDisable() {
        GameController.I.ConnectionsManager.OnPlayersConnectionUpdate -= HandlePlayersConnectionUpdate;
        GameController.I.ConnectionsManager.OnPlayerDisconnect -= HandlePlayerDisconnect;

        UIRemoteNavigationManager.I.OnChangeFighter -= HandleChangeFighter;
        UIRemoteNavigationManager.I.OnPlayerReadyToggle -= HandlePlayerReadyToggle;
        UIRemoteNavigationManager.I.OnPremiumEnabled -= HandlePremiumEnabled;
    }
    #endregion

    #region state
    private void ResetState() {
        UIRemoteNavigationManager.I.ResetReady();
        foreach (PlayerNumber plNumber in states.Keys) {
            ResetCharacter(plNumber);
            states[plNumber].ready = false;
        }
    }
    #endregion

    #region initialised
    /// <summary>
    /// One slot is cloned per character in AllCharacters order. Both templates are hidden so that
    /// only the clones show.
    /// </summary>
    private void Initialise() {
        if (initialised) {
            return;
        }
        initialised = true;

        playerCursorUIPrefab.gameObject.SetActive(false);

        List<CharacterConfig> allCharacters = GameController.I.UnlockData.AllCharacters;
        foreach (CharacterConfig cCfg in allCharacters) {
            UICharacterSelectionSlot slot = AddCharacterSelectionSlot(cCfg);
            slots.Add(slot);
        }

        charSelectionUIPrefab.gameObject.SetActive(false);
    }
    #endregion

    #region player events
    /// <summary>
    /// A disconnecting player is un-readied, the remote is told, and their pick returns to
    /// character 0.
    /// </summary>
    private void HandlePlayerDisconnect(int plIndex) {
        var plConfig = GameController.I.ConnectionsManager.GetPlayerConfigByPlayerIndex(plIndex);
        SetReady(plConfig.PlayerNumber, false);
        ResetCharacter(plConfig.PlayerNumber);
    }
    /// <summary>
    /// Assigning slot 0 fires HandleSlotAssigned, which moves the cursor and records the first
    /// character in the match config. At least one character must exist.
    /// </summary>
    private void ResetCharacter(PlayerNumber plNumber) {
        states[plNumber].selectedCharacter = 0;
        slots[0].AssignPlayer(plNumber);
    }
    #endregion

      /// <summary>
      /// A premium unlock can change which characters are locked, so every slot refreshes its lock
      /// display.
      /// </summary>
      private void HandlePremiumEnabled() {
        slots.ForEach(s => s.UpdatedLockedState());
    }

    /// <summary>
    /// A player who is ready is un-readied before moving. The index wraps once in either direction:
    /// with 5 characters, 0 + -1 = -1 becomes 4 and 4 + 1 = 5 becomes 0. One add or subtract of
    /// count only brings the index back into range when the size of direction is at most count.
    /// </summary>
    private void HandleChangeFighter(int plIndex, int direction) {
        PlayerNumber plNumber = PlayersManager.IndexToPlayerNumber(plIndex);
        if (states[plNumber].ready) {
            SetReady(plNumber, false); // remote
            GetCurrentCharacterSlotForPlayer(plNumber).UnconfirmPlayer(plNumber);
            GetPlayerCursor(plNumber).SetConfirmed(false);
        }
        int count = GameController.I.UnlockData.AllCharacters.Count;
        states[plNumber].selectedCharacter += direction;
        if (states[plNumber].selectedCharacter < 0) {
            states[plNumber].selectedCharacter += count;
        }
        if (states[plNumber].selectedCharacter >= count) {
            states[plNumber].selectedCharacter -= count;
        }
        GetCurrentCharacterSlotForPlayer(plNumber).AssignPlayer(plNumber);
    }
    /// <summary>
    /// If the player is ready, this un-readies them. Otherwise the character must be unlocked (if
    /// not, a premium prompt is sent), must not be lockedInBuild, and must be accepted by the slot.
    /// Only then is the player marked ready and the auto-continue check run.
    /// </summary>
    private void HandlePlayerReadyToggle(int plIndex) {
        PlayerNumber plNumber = PlayersManager.IndexToPlayerNumber(plIndex);

        if (states[plNumber].ready) {
            SetReady(plNumber, false);
            GetCurrentCharacterSlotForPlayer(plNumber).UnconfirmPlayer(plNumber);
            GetPlayerCursor(plNumber).SetConfirmed(false);
        } else {
            UICharacterSelectionSlot slot = GetCurrentCharacterSlotForPlayer(plNumber);
            CharacterConfig cCfg = slot.CharacterConfig;

            if (!GameController.I.UnlockData.IsCharacterUnlocked(cCfg)) {
                UIRemoteNavigationManager.I.SendElementPremium(plNumber);
                return;
            }
            if (cCfg.lockedInBuild) {
                UIRemoteNavigationManager.I.SendElementLocked(plNumber);
                return;
            }

            // The slot can refuse the confirmation; the remote then gets the same locked message
            // as for a build-locked character.
            bool success = GetCurrentCharacterSlotForPlayer(plNumber).TryConfirmPlayer(plNumber);
            if (!success) {
                UIRemoteNavigationManager.I.SendElementLocked(plNumber);
            } else {
                SetReady(plNumber, true);
                GetPlayerCursor(plNumber).SetConfirmed(true);
                CheckAutoContinue();
            }
        }
    }
    /// <summary>
    /// Every ready change goes through here, which keeps the local flag and the remote's view the
    /// same.
    /// </summary>
    private void SetReady(PlayerNumber plNumber, bool choice) {
        states[plNumber].ready = choice;
        UIRemoteNavigationManager.I.SendPlayerReady(plNumber, choice);
    }

    /// <summary>
    /// All over an empty sequence returns true, so when there are no playing players only
    /// HasEnoughPlayersForThisMode decides.
    /// </summary>
    private void CheckAutoContinue() {
        bool allReady = GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs()
            .All(pc => states[pc.PlayerNumber].ready);
        bool canStartMatch = GameController.I.MatchConfigManager.HasEnoughPlayersForThisMode();
        if (allReady && canStartMatch) {
            // continue
            MonoSingleton<UIManager>.I.ShowMenu(UIMenuType.PlayMatch, false);
        }
    }

    /// <summary>
    /// A player joining or leaving can complete the ready set or change whether there are enough
    /// players, so the continue check runs after the rebuild.
    /// </summary>
    private void HandlePlayersConnectionUpdate() {
        RefreshUI();
        CheckAutoContinue();
    }

    /// <summary>
    /// In a teams match, a player with no team is put in the team with the fewest players and the
    /// remote is told. A player seen for the first time gets a new state at character 0; a known
    /// player is put back on their saved slot.
    /// </summary>
    private void InitialisePlayerUI(PlayerConfig plConfig) {
        PlayerNumber plNumber = plConfig.PlayerNumber;
        if (GameController.I.MatchConfigManager.TeamsAreEnabled && plConfig.teamNumber == TeamNumber.NONE) {
            plConfig.teamNumber = GameController.I.MatchConfigManager.GetTeamWithLeastPlayers();
            UIRemoteNavigationManager.I.SendSelectTeam(plNumber, plConfig.teamNumber);
        }

        GetPlayerCursor(plNumber).AssignPlayer(plNumber);

        if (!states.ContainsKey(plNumber)) {
            states[plNumber] = new SelectionState() {
                ready = false,
                selectedCharacter = 0
            };
            ResetCharacter(plNumber);
        } else {
            int charIndex = states[plNumber].selectedCharacter;
            slots[charIndex].AssignPlayer(plNumber);
        }
    }

    /// <summary>
    /// The first pass makes sure each playing player has a state and a cursor. All slots are then
    /// reset and all cursors hidden. The second pass shows each playing player's cursor on their
    /// current slot and re-confirms the players still marked ready.
    /// </summary>
    private void RefreshUI() {
        foreach (PlayerConfig plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs()) {
            InitialisePlayerUI(plConfig);
        }

        foreach (UICharacterSelectionSlot slot in slots) {
            slot.ResetState();
        }
        foreach (UICharacterSelectionPlayerCursor cursor in cursors.Values) {
            cursor.gameObject.SetActive(false);
        }

        foreach (PlayerConfig plConfig in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs()) {
            PlayerNumber plNumber = plConfig.PlayerNumber;
            UICharacterSelectionPlayerCursor cursor = GetPlayerCursor(plNumber);
            cursor.gameObject.SetActive(true);
            cursor.RefreshColor();
            UICharacterSelectionSlot currentSlot = GetCurrentCharacterSlotForPlayer(plNumber);
            currentSlot.AssignPlayer(plNumber);
            if (states[plNumber].ready) {
                currentSlot.TryConfirmPlayer(plNumber);
                cursor.SetConfirmed(true);
            }
        }
    }

    private UICharacterSelectionSlot AddCharacterSelectionSlot(CharacterConfig cCfg) {
        var slot = charSelectionUIPrefab.DuplicateInstance();
        slot.SetCharacter(cCfg);
        slot.onAssigned += HandleSlotAssigned;
        return slot;
    }

    /// <summary>
    /// Keeps each player on exactly one slot: the player is removed from every other slot, then
    /// their cursor is moved here and the character is recorded.
    /// </summary>
    private void HandleSlotAssigned(PlayerNumber plNumber, UICharacterSelectionSlot assignedSlot) {
        // remove all cursors for this player except from selected one
        foreach (var slot in slots) {
            if (slot != assignedSlot) {
                slot.RemovePlayer(plNumber);
            }
        }
        // assign
        UICharacterSelectionPlayerCursor cursor = GetPlayerCursor(plNumber);
        assignedSlot.PlaceCursor(cursor);
        SetCharacterConfig(plNumber, assignedSlot.CharacterConfig);
    }

    /// <summary>
    /// On the first request for a player, the cursor is cloned from the hidden prefab and made
    /// active.
    /// </summary>
    private UICharacterSelectionPlayerCursor GetPlayerCursor(PlayerNumber plNumber) {
        if (!cursors.ContainsKey(plNumber)) {
            var cursor = playerCursorUIPrefab.DuplicateInstance();
            cursors[plNumber] = cursor;
            cursor.gameObject.SetActive(true);
        }
        return cursors[plNumber];
    }

    private UICharacterSelectionSlot GetCurrentCharacterSlotForPlayer(PlayerNumber plNumber) {
        return slots[states[plNumber].selectedCharacter];
    }

    /// <summary>
    /// The index sent is the position in AllCharacters, which matches the slot index because the
    /// slots were built in that order.
    /// </summary>
    private void SetCharacterConfig(PlayerNumber plNumber, CharacterConfig cCfg) {
        GameController.I.MatchConfigManager.SelectCharacter(plNumber, cCfg);
        int index = GameController.I.UnlockData.AllCharacters.IndexOf(cCfg);
        UIRemoteNavigationManager.I.SendSelectCharacter(plNumber, index);
    }
}
}
