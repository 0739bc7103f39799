/*
 * Persistent controller that holds the scene's child managers and drives the flow between the menu
 * and a match. LoadCurrentMatchArena loads the arena. PrepareMatch, hooked to the arena's
 * location-scene-loaded event, builds the arena and match controller and spawns actors, and
 * StartMatch begins play. Leaving a match shows an AirConsole ad with sound muted, then loads the
 * menu scene. When launched straight into a location scene, Start registers the debug player
 * configs and prepares and starts the match itself.
 */
using System.Collections;
using NDream.AirConsole;
using UnityEngine;

namespace WeldeMex
{
    public partial class GameController : MonoSingleton<GameController>
    {
        // managers that are created by default
        [HideInInspector]
        public InputManager InputManager;
        [HideInInspector]
        public ConnectionsManager ConnectionsManager;
        [HideInInspector]
        public ArenaManager ArenaManager;
        [HideInInspector]
        public SFXManager SFXManager;
        [HideInInspector]
        public MusicManager MusicManager;
        [HideInInspector]
        public VFXManager VFXManager;
        [HideInInspector]
        public MaterialsManager MaterialsManager;
        [HideInInspector]
        public PlayersManager PlayersManager;
        [HideInInspector]
        public MatchConfigManager MatchConfigManager;

        /// <summary>
        /// Its MaxPlayers caps how many players ConnectionsManager lists as playing.
        /// </summary>
        public UnlockData UnlockData;
        [Header("Debug")]
        public bool disableSoundEffects;
        public bool disableMusic;

        public System.Action onMatchLoadingStart;
        public System.Action onMatchLoadingEnd;
        public System.Action onMatchExitingStart;
        public System.Action onMatchExitingEnd;
        public System.Action onMatchStarting;

        const string MENU_SCENE = "MenuScene";

        /// <summary>
        /// True from PrepareMatch until the menu scene has finished loading in LoadMenuCO.
        /// </summary>
        private bool areWeInMatchScene;

        public MatchConfig MatchConfig
        {
            get { return MatchConfigManager.matchConfig; }
        }

        public bool AreWeInMatchScene
        {
            get { return areWeInMatchScene; }
        }

#region Initialisation
        /// <summary>
        /// Initialisation data common to both debug and air console modes
        /// </summary>
        protected override void Initialise()
        {
            // Keeps this object and its child managers alive across the switches between menu and
            // arena scenes.
            DontDestroyOnLoad(transform.gameObject);

            // Managers are found on children, inactive ones included; ArenaManager and
            // MusicManager are also initialised here.
            InputManager = GetComponentInChildren<InputManager>(true);
            ConnectionsManager = GetComponentInChildren<ConnectionsManager>(true);
            ArenaManager = GetComponentInChildren<ArenaManager>(true);
            ArenaManager.Initialise();
            // PrepareMatch runs whenever ArenaManager raises its location-scene-loaded event.
            ArenaManager.onLocationSceneLoaded += PrepareMatch;
            SFXManager = GetComponentInChildren<SFXManager>(true);
            MusicManager = GetComponentInChildren<MusicManager>(true);
            MusicManager.Initialise();
            VFXManager = GetComponentInChildren<VFXManager>(true);
            MaterialsManager = GetComponentInChildren<MaterialsManager>(true);
            PlayersManager = GetComponentInChildren<PlayersManager>(true);
            MatchConfigManager = GetComponentInChildren<MatchConfigManager>(true);
        }
        
        void Start()
        {
            if (disableMusic)
                MusicManager.SetMusicOff();
            else
                MusicManager.SetMusicOn();
            if (disableSoundEffects)
                SFXManager.SetSFXsOff();
            
            // Started directly in an arena scene: the debug players are registered, the match is
            // prepared here, and StartMatch is scheduled 0.1 s later.
            if (ArenaManager.IsInLocationScene())
            {
                areWeInMatchScene = true;
                ConnectionsManager.InitialiseTestPlayerConfigs(MatchConfig.debugPlayerConfigs);
                VFXManager.PreloadResources();
                MusicManager.PlayArenaMusic();
                PrepareMatch();
                this.InvokeMethod(StartMatch, 0.1f);
            }
            else
            {
                areWeInMatchScene = false;
                // Starting in the menu empties the debug player list.
                MatchConfig.debugPlayerConfigs.Clear();
                MusicManager.PlayMenuMusic();
            }

        }
#endregion

#region Match PRE-Logic

        public void LoadCurrentMatchArena()
        {
            StartCoroutine(LoadCurrentMatchArenaCO());
        }

        /// <summary>
        /// Raises onMatchLoadingStart, lets the frame end, collects garbage and preloads effects
        /// before the arena's location scene is loaded; PrepareMatch follows through the load
        /// event.
        /// </summary>
        IEnumerator LoadCurrentMatchArenaCO()
        {
            onMatchLoadingStart.Trigger();

            yield return new WaitForEndOfFrame();
            System.GC.Collect();
            VFXManager.PreloadResources();

            ArenaManager.LoadLocationScene(MatchConfig.arenaConfig);
        }

        /// <summary>
        /// Overlays are hidden and cached effects are unloaded before the menu scene loads;
        /// onMatchExitingEnd is raised only after that load coroutine has finished.
        /// </summary>
        IEnumerator LoadMenuCO()
        {
            if (MatchController.I != null)
                MatchController.I.ShowOverlays(false);

            yield return new WaitForEndOfFrame();
            System.GC.Collect();
            VFXManager.UnloadCachedResources();
            yield return StartCoroutine(ArenaManager.LoadNamedSceneCO(MENU_SCENE));
            onMatchExitingEnd.Trigger();

            areWeInMatchScene = false;
        }
        public void HandleExitMatch()
        {
            // With autoRestartMatch set, exiting does nothing here: no event, ad or menu load.
            if (MatchConfig.autoRestartMatch)
            {
                return;
            }

            onMatchExitingStart.Trigger();

            // Music and effects stay muted while the ad plays; HandleAdComplete undoes this and
            // goes on to the menu.
            MusicManager.SetTemporarlyMuted(true);
            SFXManager.SetTemporarlyMuted(true);

            AirConsole.instance.ShowAd();
            AirConsole.instance.onAdComplete += HandleAdComplete;
        }

        /// <summary>
        /// Runs whether or not an ad was shown, and unsubscribes itself so it acts once per exit.
        /// </summary>
        void HandleAdComplete(bool ad_was_shown)
        {
            MusicManager.SetTemporarlyMuted(false);
            SFXManager.SetTemporarlyMuted(false);

            AirConsole.instance.onAdComplete -= HandleAdComplete;

            StartCoroutine(LoadMenuCO());
        }
#endregion

#region Start Match
        const string MATCH_CONTROLLER_ASSET = "MatchController";
    
        public MatchResults LatestMatchResults { get; private set; }
        
        /// <summary>
        /// Builds the match in the loaded scene and points Game_Canvas at the UICamera when one
        /// exists. It then initialises the controller with MatchConfig, hooks its end and exit
        /// events and spawns actors. Game_Canvas must exist, because its component is read without
        /// a check. Overlays are hidden at the end.
        /// </summary>
        private void PrepareMatch()
        {
            ArenaManager.LoadArena(MatchConfig.arenaConfig);
            
            var matchController = FindOrLoadPrefab<MatchController>(MATCH_CONTROLLER_ASSET);

            
            var gameCanvas = GameObject.Find("Game_Canvas").GetComponent<Canvas>();
            var gameCanvasCamera = FindOrLoadPrefab<Camera>("Game_Camera");
            var uiCamera = GameObject.Find("UICamera");
            if (uiCamera != null)
            {
                Debug.LogWarning("Setting camera " + uiCamera.name + " to game canvas " + gameCanvas.name);
                gameCanvas.worldCamera = uiCamera.GetComponent<Camera>();
            }

            matchController.Initialise(MatchConfig);
            matchController.onEndMatch += HandleEndMatch;
            matchController.onExitMatch += HandleExitMatch;

            matchController.SpawnMatchActors();
            
            onMatchLoadingEnd.Trigger();
            
            areWeInMatchScene = true;

            if (MatchController.I != null)
                MatchController.I.ShowOverlays(false);
        }

        /// <summary>
        /// Uses the MatchController.I instance, so PrepareMatch must have run first;
        /// onMatchStarting is raised after the restart.
        /// </summary>
        public void StartMatch()
        {
            MatchController.I.RestartMatch();

            onMatchStarting.Trigger();
        }

        /// <summary>
        /// Copies the results onto this object, which survives scene loads.
        /// </summary>
        private void HandleEndMatch()
        {
            LatestMatchResults = MatchController.I.LatestMatchResults;
        }
#endregion
    }
}
