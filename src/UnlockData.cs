/*
 * An asset holding the game's full lists of characters, arenas, power orbs and game modes, plus
 * player and team limits. A character or arena counts as unlocked when it is flagged
 * unlockedInBase. Every character and arena is unlocked when premium is enabled or faked by the
 * debug flag.
 */
using WeldeMex.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldeMex
{
    [CreateAssetMenu]
    public class UnlockData : ScriptableObject
    {
        [Header("Debug")]
        public bool debugFakePremiumEnabled;
        [Header("Game Data")]
        public List<CharacterConfig> AllCharacters;

        public List<ArenaConfig> AllArenas;

        public List<PowerOrbConfig> AllOrbs;

        public List<GameModeConfig> AllGameModes;

        [Header("General Config")]
        public int MaxPlayers = 8;

        public int MaxTeams = 2;

        public int MinPlayersForFFAPlay = 2;

        public int MinPlayersForTeamPlay = 3;

        public UnlockData()
        {
        }

        private bool HasPremiumVersion()
        {
            // The debug flag short-circuits, so the UIRemoteNavigationManager singleton is read
            // only when the flag is off.
            return (debugFakePremiumEnabled) || MonoSingleton<UIRemoteNavigationManager>.I.IsPremiumEnabled;
        }

        public bool IsCharacterUnlocked(CharacterConfig characterConfig)
        {
            if (HasPremiumVersion())
            {
                return true;
            }
            return characterConfig.unlockedInBase;
        }

        public bool IsArenaUnlocked(ArenaConfig arenaConfig)
        {
            if (HasPremiumVersion())
            {
                return true;
            }
            return arenaConfig.unlockedInBase;
        }

        public PowerOrbConfig GetOrbData(PowerType orbType)
        {
            // First throws InvalidOperationException when no orb has the type; with duplicates,
            // the earliest in AllOrbs wins.
            return AllOrbs.First((PowerOrbConfig o) => o.powerType == orbType);
        }

        public GameModeConfig GetGameMode(string codeName)
        {
            // Requires an exact, case-sensitive codeName match; when none matches, First throws as
            // in GetOrbData.
            return AllGameModes.First((GameModeConfig gm) => gm.codeName.Equals(codeName));
        }
    }
}
