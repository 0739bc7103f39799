/*
 * Plays menu sound effects in response to navigation events from the UIRemoteNavigationManager
 * singleton and action events from the UIManager singleton. Start subscribes to both. Each handler
 * maps its event to one of three cues, confirm, back/exit or generic, and every cue goes through
 * the inherited PlaySFX with the same two flag arguments. Fighter and team changes are subscribed
 * to but play nothing.
 */
using System;
using WeldeMex.UI;
using UnityEngine;

namespace WeldeMex
{
    public class MenuSfxHandler : AbstractSFXHandler
    {
        public void Start()
        {
            // Both singletons must be reachable when Start runs, because this is the only place
            // the handlers are attached; no handler is removed in this class.
            MonoSingleton<UIRemoteNavigationManager>.I.OnPlayerReadyToggle += HandlePlayerReadyToggle;
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeSetting += HandleChangeSetting;
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeGameMode += HandleChangeGameMode;
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeTeam += HandleChangeTeam;
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeArena += HandleChangeArena;
            MonoSingleton<UIRemoteNavigationManager>.I.OnChangeFighter += HandleChangeFighter;

            MonoSingleton<UIManager>.I.OnActionPerformed += HandleActionPerformed;
        }

        void HandleChangeGameMode(GameModeConfig gmConfig)
        {
            PlayConfirm();
        }

        /// <summary>
        /// The body is empty, so a fighter change makes no sound.
        /// </summary>
        void HandleChangeFighter(int plIndex, int direction)
        {
        }

        void HandleChangeArena(int direction)
        {
            PlayGeneric();
        }

        void HandleChangeTeam(int plIndex, TeamNumber teamNumber)
        {
        }

        void HandleChangeSetting(string settingName)
        {
            PlayConfirm();
        }

        void HandlePlayerReadyToggle(int plIndex)
        {
            PlayGeneric();
        }

        void HandleActionPerformed(UIMenuActionType menuActionType)
        {
            // Home and Back share the back/exit cue and Continue gets confirm. Pause, Resume,
            // Settings, Moveset and Controllers all share the generic cue.
            switch(menuActionType)
            {
                case UIMenuActionType.Home:
                    PlayBackExit();
                    break;
                case UIMenuActionType.Continue:
                    PlayConfirm();
                    break;
                case UIMenuActionType.Back:
                    PlayBackExit();
                    break;
                case UIMenuActionType.Pause:
                    PlayGeneric();
                    break;
                case UIMenuActionType.Resume:
                    PlayGeneric();
                    break;
                case UIMenuActionType.Settings:
                    PlayGeneric();
                    break;
                case UIMenuActionType.Moveset:
                    PlayGeneric();
                    break;
                case UIMenuActionType.Controllers:
                    PlayGeneric();
                    break;
                default:
                    // Any action value without a case here throws ArgumentOutOfRangeException from
                    // inside the UIManager event, so every action raised needs a case in this
                    // switch.
                    throw new ArgumentOutOfRangeException("menuActionType", menuActionType, null);
            }
        }

        /// <summary>
        /// The string names the cue. The same two flag values are passed for all three menu cues.
        /// </summary>
        void PlayConfirm()
        {
            PlaySFX("UI-Confirm", false, true);
        }

        void PlayBackExit()
        {
            PlaySFX("UI-BackExit", false, true);
        }

        void PlayGeneric()
        {
            PlaySFX("UI-Generic", false, true);
        }
    }
}
