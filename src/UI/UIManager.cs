/*
 * Owns the child menus and switches between them, keeping one current full-screen menu and at most
 * one modal shown over it. Menu changes come from PerformAction, from match lifecycle events
 * raised by GameController, and from direct ShowMenu calls, and each shown menu fires
 * onChangeMenu. Before the first match has started, loading shows the Controllers menu and the
 * loaded match is paused. Once StartMatch has run, loading shows the Loading menu and the match
 * starts on its own. Back and Continue targets come from two fixed tables keyed by the current
 * menu type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldeMex.UI {

    public class UIManager : MonoSingleton<UIManager> {
        /// <summary>
        /// Seconds between StartHiding and CompleteHiding of the outgoing menu in an animated
        /// switch; the inspector limits it to 0.01 to 1.
        /// </summary>
        [Range(0.01f, 1f)]
        public float transitionDuration = 0.25f;

        /// <summary>
        /// Menu shown when InitialiseUI runs; NONE shows nothing, because ShowMenu ignores it.
        /// </summary>
        public UIMenuType startMenuType;
        /// <summary>
        /// Filled by InitReferences from all child UIMenu components, inactive ones included. Every
        /// lookup by type uses First, so a type with no matching menu throws
        /// InvalidOperationException.
        /// </summary>
        private List<UIMenu> menus;
        private bool initialised;
        /// <summary>
        /// The current non-modal menu; it is null until the first non-modal menu is shown.
        /// </summary>
        private UIMenu currentMenu;

        /// <summary>
        /// Raised with the type of every menu or modal that is shown, after the current reference
        /// is updated.
        /// </summary>
        public Action<UIMenuType> onChangeMenu;
        /// <summary>
        /// False until StartMatch first runs; it selects between the first-match path and the
        /// automatic path in the loading handlers.
        /// </summary>
        private bool firstMatchPassed;
        
        /// <summary>
        /// The one modal on top of currentMenu. ShowMenuCO hides it before showing anything else.
        /// </summary>
        private UIMenu currentModalMenu;

        /// <summary>
        /// Raised at the end of PerformAction, except when Continue returns early on a premium or
        /// build-locked arena.
        /// </summary>
        public Action<UIMenuActionType> OnActionPerformed;

        public List<UIMenu> Menus {
            get {
                return this.menus;
            }
        }

        public void InitReferences() {
            this.menus = GetComponentsInChildren<UIMenu>(true).ToList();
        }

        /// <summary>
        /// DontDestroyOnLoad keeps this GameObject, and with it every child menu, alive across
        /// scene loads.
        /// </summary>
        private void Start() {
            // instantiate the remote navigation ui
            MonoSingleton<UIRemoteNavigationManager>.I.InitialiseUI();
            // Initialise the in-game UI
            DontDestroyOnLoad(this.gameObject);
            this.InitialiseUI();
        }

        public void InitialiseUI() {
            // Runs only once; later calls return at once, so the GameController subscriptions
            // below are never added twice.
            if (initialised) {
                return;
            }
            this.initialised = true;
            this.InitReferences();

            // Every menu starts hidden, so only the start menu ends up active.
            this.menus.ForEach(m => m.ForceHiding() );

            // Subscribe to GameController State changes
            MonoSingleton<GameController>.I.onMatchLoadingStart += this.HandleMatchLoadingStart;
            MonoSingleton<GameController>.I.onMatchLoadingEnd += this.HandleMatchLoadingEnd;
            MonoSingleton<GameController>.I.onMatchExitingStart += this.HandleMatchExitingStart;
            MonoSingleton<GameController>.I.onMatchExitingEnd += this.HandleMatchExitingEnd;

            this.ShowMenu(this.startMenuType);
        }

        /// <summary>
        /// Removes the four GameController subscriptions made in InitialiseUI.
        /// </summary>
        private void OnDestroy() {
            MonoSingleton<GameController>.I.onMatchLoadingStart -= this.HandleMatchLoadingStart;
            MonoSingleton<GameController>.I.onMatchLoadingEnd -= this.HandleMatchLoadingEnd;
            MonoSingleton<GameController>.I.onMatchExitingStart -= this.HandleMatchExitingStart;
            MonoSingleton<GameController>.I.onMatchExitingEnd -= this.HandleMatchExitingEnd;
        }


        /// <summary>
        /// NONE is filtered out here, so ShowMenuCO never looks up a NONE menu. The switch runs as
        /// a coroutine and completes no earlier than the next frame, because ShowCO yields once.
        /// </summary>
        public void ShowMenu(UIMenuType menuType, bool skipAnimation = false) {
            if (menuType == UIMenuType.NONE) {
                return;
            }
            StartCoroutine(this.ShowMenuCO(menuType, skipAnimation));
        }

        public IEnumerator ShowMenuCO(UIMenuType menuType, bool skipAnimation = false) {
            // Any modal is hidden first, whatever kind of menu is shown next.
            this.HideCurrentModal();
            UIMenu newMenu = this.menus.First(menu => menu.Type == menuType);
            // A modal goes on top through ShowModal and leaves currentMenu as it is.
            if (newMenu.IsModal) {
                this.ShowModal(menuType);
                yield break;
            }
            // skipAnimation hides the current menu at once, with no transition wait, so a current
            // menu must already be set.
            if (skipAnimation) {
                this.currentMenu.ForceHiding();
                this.currentMenu = this.menus.First(menu => menu.Type == menuType);
                this.onChangeMenu.Trigger(menuType);
                yield return StartCoroutine(this.currentMenu.ShowCO());
                yield break;
            }
            // Animated switch: the outgoing menu runs OnDisappear, stays active for
            // transitionDuration seconds, and is then deactivated before the new one shows. On the
            // first call currentMenu is null, so the new menu appears at once.
            if (this.currentMenu != null) {
                this.currentMenu.StartHiding();
                yield return new WaitForSeconds(this.transitionDuration);
                this.currentMenu.CompleteHiding();
            }
            this.currentMenu = newMenu;
            this.onChangeMenu.Trigger(menuType);
            yield return StartCoroutine(this.currentMenu.ShowCO());
        }

        public bool FirstMatchPassed {
            get { return this.firstMatchPassed; }
        }

        /// <summary>
        /// Tells the remote side whether this is the first match (runUnlockSequence true). The
        /// first load shows Controllers and later loads show Loading.
        /// </summary>
        private void HandleMatchLoadingStart() {
            bool runUnlockSequence = !this.firstMatchPassed;
            MonoSingleton<UIRemoteNavigationManager>.I.SendLoadingMatch(runUnlockSequence);
            if (runUnlockSequence) {
                this.ShowMenu(UIMenuType.Controllers);
            } else {
                this.ShowMenu(UIMenuType.Loading);
            }

        }

        /// <summary>
        /// After the first match, StartMatch is scheduled through InvokeMethod with a 0.1 delay.
        /// For the first match, the match is paused and the remote side is told it is ready, and
        /// firstMatchPassed stays false until StartMatch runs.
        /// </summary>
        private void HandleMatchLoadingEnd() {
            if (this.firstMatchPassed) {
                this.InvokeMethod(this.StartMatch, 0.1f);
                return;
            }

            MonoSingleton<MatchController>.I.PauseMatch();
            MonoSingleton<UIRemoteNavigationManager>.I.SendReadyFirstMatch();
        }

        /// <summary>
        /// Setting firstMatchPassed sends later loads down the automatic path. Any modal is cleared
        /// and remote clients are told before GameController starts the match.
        /// </summary>
        private void StartMatch() {
            this.firstMatchPassed = true;
            this.HideCurrentModal();
            MonoSingleton<UIRemoteNavigationManager>.I.SendStartMatch();
            MonoSingleton<GameController>.I.StartMatch();
        }

        private void HandleMatchExitingStart() {
        }

        /// <summary>
        /// After a match exits, a quit returns to MainMenu and any other ending shows EndMatch.
        /// </summary>
        private void HandleMatchExitingEnd() {
            MonoSingleton<UIRemoteNavigationManager>.I.SendEndMatch();
            HideCurrentModal();
            this.ShowMenu(MonoSingleton<GameController>.I.LatestMatchResults.IsQuit ? UIMenuType.MainMenu : UIMenuType.EndMatch);
        }


        /* Modals */

        public void ShowModal(UIMenuType menuType) {
            // currentMenu stays underneath, and the modal appears at once with no transition wait.
            UIMenu modalMenu = this.menus.First(menu => menu.Type == menuType);
            this.currentModalMenu = modalMenu;
            this.currentModalMenu.StartShowing();
            this.onChangeMenu.Trigger(menuType);
        }

        /// <summary>
        /// Does nothing when no modal is shown.
        /// </summary>
        public void HideCurrentModal() {
            if (this.currentModalMenu != null) {
                this.currentModalMenu.ForceHiding();
                this.currentModalMenu = null;
            }
        }

        /// <summary>
        /// Most actions map to a ShowMenu call; Continue and Back first consult the transition
        /// tables below.
        /// </summary>
        public void PerformAction(UIMenuActionType menuActionType) {
            switch (menuActionType) {
                case UIMenuActionType.Home: {
                    // Home quits the match when a MatchController instance exists; otherwise it
                    // goes straight to MainMenu.
                    if (MonoSingleton<MatchController>.I != null) {
                        MonoSingleton<MatchController>.I.QuitMatch();
                    } else {
                        this.ShowMenu(UIMenuType.MainMenu);
                    }
                    break;
                }
                case UIMenuActionType.Settings: {
                    this.ShowMenu(UIMenuType.Settings);
                    break;
                }
                case UIMenuActionType.Moveset: {
                    this.ShowMenu(UIMenuType.Moveset);
                    break;
                }
                case UIMenuActionType.Controllers: {
                    this.ShowMenu(UIMenuType.Controllers);
                    break;
                }
                // Back follows GetBackTarget; a NONE target logs an error and leaves the menu
                // unchanged. For example, Back from FighterSelection goes to TeamSelection when
                // teams are enabled, otherwise to LocationSelection.
                case UIMenuActionType.Back: {
                    UIMenuType targetMenu = GetBackTarget(this.currentMenu.Type);
                    if (targetMenu == UIMenuType.NONE) {
                        UnityEngine.Debug.LogError("Cannot Back from " + this.currentMenu.Type);
                        break;
                    }
                    this.ShowMenu(targetMenu);
                    break;
                }
                case UIMenuActionType.Continue: {
                    // Continue from LocationSelection is blocked for an arena that is not unlocked
                    // (premium notice to player One) or that is locked in this build (locked
                    // notice). Both cases return before OnActionPerformed fires.
                    if (this.currentMenu.Type == UIMenuType.LocationSelection) {
                        var selectedArena = MonoSingleton<GameController>.I.MatchConfig.arenaConfig;
                        if (!MonoSingleton<GameController>.I.UnlockData.IsArenaUnlocked(selectedArena)) {
                            MonoSingleton<UIRemoteNavigationManager>.I.SendElementPremium(PlayerNumber.One);
                            return;
                        }
                        if (selectedArena.lockedInBuild) {
                            MonoSingleton<UIRemoteNavigationManager>.I.SendElementLocked(PlayerNumber.One);
                            return;
                        }
                    }
                    // Continue from PlayMatch starts the match directly instead of using
                    // GetContinueTarget.
                    if (this.currentMenu.Type == UIMenuType.PlayMatch) {
                        this.StartMatch();
                        break;
                    }
                    // A NONE target is ignored by ShowMenu, so Continue from a menu such as
                    // EndMatch or Settings changes nothing visible.
                    UIMenuType targetMenu = GetContinueTarget(this.currentMenu.Type);
                    this.ShowMenu(targetMenu);
                    break;
                }
                // Pause stops the match and shows the Moveset menu.
                case UIMenuActionType.Pause: {
                    MonoSingleton<MatchController>.I.PauseMatch();
                    this.ShowMenu(UIMenuType.Moveset);
                    break;
                }
                // Resume restarts the match, relays the action to remote clients and closes any
                // modal.
                case UIMenuActionType.Resume: {
                    MonoSingleton<MatchController>.I.ResumeMatch();
                    MonoSingleton<UIRemoteNavigationManager>.I.SendChangeMenuAction(UIMenuActionType.Resume);
                    HideCurrentModal();
                    break;
                }
            }
            this.OnActionPerformed.Trigger(menuActionType);
        }

        /// <summary>
        /// Maps a menu to the menu Back leads to; NONE means Back is not allowed there. Enum values
        /// not listed throw ArgumentOutOfRangeException.
        /// </summary>
        private UIMenuType GetBackTarget(UIMenuType menuType) {
            UIMenuType targetType = UIMenuType.NONE;
            switch (menuType) {
                case UIMenuType.Logo:
                case UIMenuType.SplashScreen: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.MainMenu: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.LocationSelection: {
                    targetType = UIMenuType.MainMenu;
                    break;
                }
                case UIMenuType.TeamSelection: {
                    targetType = UIMenuType.LocationSelection;
                    break;
                }
                case UIMenuType.FighterSelection: {
                    targetType = MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled ? UIMenuType.TeamSelection : UIMenuType.LocationSelection;
                    break;
                }
                case UIMenuType.PlayMatch: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.EndMatch: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.Settings: {
                    targetType = UIMenuType.MainMenu;
                    break;
                }
                case UIMenuType.Moveset:
                case UIMenuType.Controllers: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.Loading: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.NONE: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("menuType", menuType, null);
            }
            return targetType;
        }

        /// <summary>
        /// Forward route: SplashScreen, MainMenu, LocationSelection, then TeamSelection when teams
        /// are enabled or FighterSelection otherwise, then PlayMatch and EndMatch. The remaining
        /// menus map to NONE, and unlisted values throw.
        /// </summary>
        private UIMenuType GetContinueTarget(UIMenuType menuType) {
            UIMenuType targetType = UIMenuType.NONE;
            switch (menuType) {
                case UIMenuType.Logo: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.SplashScreen: {
                    targetType = UIMenuType.MainMenu;
                    break;
                }
                case UIMenuType.MainMenu: {
                    targetType = UIMenuType.LocationSelection;
                    break;
                }
                case UIMenuType.LocationSelection: {
                    targetType = MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled ? UIMenuType.TeamSelection : UIMenuType.FighterSelection;
                    break;
                }
                case UIMenuType.TeamSelection: {
                    targetType = UIMenuType.FighterSelection;
                    break;
                }
                case UIMenuType.FighterSelection: {
                    targetType = UIMenuType.PlayMatch;
                    break;
                }
                case UIMenuType.PlayMatch: {
                    targetType = UIMenuType.EndMatch;
                    break;
                }
                case UIMenuType.EndMatch: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.Settings: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.Moveset:
                case UIMenuType.Controllers: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.Loading: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                case UIMenuType.NONE: {
                    targetType = UIMenuType.NONE;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("menuType", menuType, null);
            }
            return targetType;
        }
    }
}
