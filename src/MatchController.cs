/*
 * Drives one match from setup to exit. Initialise wires the child controllers to the match config.
 * RestartMatch resets, prepares and then starts play after the mode's prepare delay, and Update
 * checks the mode's termination conditions every frame while playing. When a condition ends the
 * match, results are taken from the scores controller into LatestMatchResults before EndMatch
 * stops the clock and schedules the exit and, when enabled, a restart. Other systems follow the
 * flow through the public Action hooks, and pausing freezes the clock through Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

namespace WeldeMex
{
    public class MatchController : MonoSingleton<MatchController>
    {
        /// <summary>
        /// Off by default; when set, the P key toggles pause during play.
        /// </summary>
        public static bool ENABLE_KEYBOARD_PAUSE = false;

        [HideInInspector]
        public ActorsController actorsController;
        [HideInInspector]
        public OrbsController orbsController;
        [HideInInspector]
        public SpawnPointsController spawnPointsController;
        [HideInInspector]
        public ScoresController scoresController;

        /// <summary>
        /// Lifecycle hooks raised through Trigger; the orbs and scores controllers subscribe to
        /// some of them in their own Initialise.
        /// </summary>
        public Action onPauseMatch;
        public Action onResumeMatch;
        public Action onResetMatch;
        public Action onPrepareMatch;
        public Action onStartMatch;
        public Action onEndMatch;
        public Action onExitMatch;

        /// <summary>
        /// Seconds from the end of a match to the automatic restart, used only when
        /// autoRestartMatch is on.
        /// </summary>
        [Header("Parameters"), SerializeField]
        public int restartMatchDelay = 3;

        MatchConfig matchConfig;

        /// <summary>
        /// matchPlaying is true only between StartMatch and EndMatch, whereas matchPrepared and
        /// matchStarted are set once and never cleared here.
        /// </summary>
        bool matchPlaying = false;
        bool matchPrepared = false;
        bool matchStarted = false;
        public bool IsPlaying { get { return matchPlaying; } }
        public bool IsMatchPrepared { get { return matchPrepared; } }
        public bool IsMatchStarted { get { return matchStarted; } }
        [HideInInspector]
        public MatchResults LatestMatchResults;
        [HideInInspector]
        public GameObject overlayHeaderCanvasGO;

        /// <summary>
        /// Seconds of scaled time since the last reset, advanced by CountMatchTimeCO; only
        /// ResetMatch sets it back to zero.
        /// </summary>
        float matchTimeElapsed;
        Coroutine matchTimeCO;
        bool paused;

        /// <summary>
        /// Must run before any other call, since later methods read matchConfig or these
        /// controllers. The scores controller subscribes to actor spawns through actorsController,
        /// so that field has to be assigned before scoresController.Initialise runs.
        /// </summary>
        public void Initialise(MatchConfig matchConfig)
        {
            this.matchConfig = matchConfig;

            spawnPointsController = GetComponentInChildren<SpawnPointsController>(true);
            spawnPointsController.Initialise(matchConfig);

            actorsController = GetComponentInChildren<ActorsController>(true);
            actorsController.Initialise(matchConfig);

            orbsController = GetComponentInChildren<OrbsController>(true);
            orbsController.Initialise(matchConfig);

            scoresController = GetComponentInChildren<ScoresController>(true);
            scoresController.Initialise(matchConfig);

            overlayHeaderCanvasGO = GameObject.Find("Game_Canvas_Overlay");
        }

        public void SpawnMatchActors()
        {
            actorsController.SpawnMatchActors();
        }

        /// <summary>
        /// Update does not depend on timeScale, so the P key still works while paused and the end
        /// checks keep running every frame of play.
        /// </summary>
        void Update()
        {
            if (matchPlaying)
            {
                if (ENABLE_KEYBOARD_PAUSE && Input.GetKeyDown(KeyCode.P))
                {
                    if (!paused)
                        PauseMatch();
                    else
                        ResumeMatch();
                }

                CheckEndMatch();
            }
        }

        /// <summary>
        /// Conditions are checked in list order, stopping at the first that reports the end, so
        /// list order decides which condition fills in the winner when several are met in the same
        /// frame. A new MatchResults is created each frame but is only stored once a condition ends
        /// the match.
        /// </summary>
        void CheckEndMatch()
        {
            GameModeConfig gmConfig = matchConfig.gmConfig;
            bool ended = false;
            MatchResults ms = new MatchResults();

            foreach (var tc in gmConfig.terminationConditions)
            {
                switch (tc.condition)
                {
                    case GameModeConfig.TerminationType.Lives:
                        ended = CheckTermination_Lives(ms);
                        break;
                    case GameModeConfig.TerminationType.Time:
                        ended = CheckTermination_Time(ms);
                        break;
                    case GameModeConfig.TerminationType.Score:
                        ended = CheckTermination_Score(ms);
                        break;
                }

                if (ended)
                    break;
            }

            if (!ended)
                return;

            BuildMatchResults(ms);
            EndMatch(false);
        }

        /// <summary>
        /// The arrays hold the same PlayerState and TeamState objects the scores controller keeps,
        /// so later score changes or a reset show through LatestMatchResults. teamStates stays null
        /// when teams are disabled.
        /// </summary>
        void BuildMatchResults(MatchResults matchResults)
        {
            matchResults.playerStates = new PlayerState[scoresController.PlayerStates.Count()];
            int i = 0;
            foreach (var playerState in scoresController.PlayerStates)
            {
                matchResults.playerStates[i++] = playerState;
            }

            if (matchConfig.gmConfig.teamsEnabled)
            {
                matchResults.teamStates = new TeamState[scoresController.TeamStates.Count()];
                i = 0;
                foreach (var teamState in scoresController.TeamStates)
                {
                    matchResults.teamStates[i++] = teamState;
                }
            }

            LatestMatchResults = matchResults;
        }

        /// <summary>
        /// The first team or player found at or above scoreTarget wins, in the scores controller's
        /// enumeration order; with a target of 10, scores of 12 and 10 both qualify and whichever
        /// is enumerated first is recorded.
        /// </summary>
        bool CheckTermination_Score(MatchResults matchResults)
        {
            bool ended = false;
            GameModeConfig gmConfig = matchConfig.gmConfig;

            if (gmConfig.teamsEnabled)
            {
                foreach (var teamState in scoresController.TeamStates)
                {
                    ended = teamState.currentScore >= gmConfig.scoreTarget;
                    if (ended)
                    {
                        matchResults.winningTeamNumber = teamState.teamNumber;
                        break;
                    }
                }
            }
            else
            {
                foreach (var playerState in scoresController.PlayerStates)
                {
                    ended = playerState.currentScore >= gmConfig.scoreTarget;
                    if (ended)
                    {
                        matchResults.winningPlayerNumber = playerState.playerNumber;
                        break;
                    }
                }
            }

            return ended;
        }

        bool CheckTermination_Time(MatchResults matchResults)
        {
            bool ended = false;
            GameModeConfig gmConfig = matchConfig.gmConfig;

            // Elapsed time is clamped back to the limit on each frame past it, so
            // MatchTimeRemaining reads 0 and IsOvertime holds while the match waits for a single
            // leader.
            bool timeIsOver = matchTimeElapsed >= gmConfig.timeLimit;
            if (timeIsOver)
            {
                matchTimeElapsed = gmConfig.timeLimit;

                if (gmConfig.teamsEnabled)
                {
                    // A tie at the top keeps the match going: scores 5, 5, 3 give two leaders, so
                    // nothing ends until one pulls ahead.
                    int maxScore = scoresController.TeamStates.Max(ts => ts.currentScore);
                    int teamsWithMaxScore = scoresController.TeamStates.Count(ts => ts.currentScore == maxScore);
                    if (teamsWithMaxScore == 1)
                    {
                        ended = true;
                        matchResults.winningTeamNumber = scoresController.TeamStates.First(ts => ts.currentScore == maxScore).teamNumber;
                    }
                }
                else
                {
                    int maxScore = scoresController.PlayerStates.Max(ps => ps.currentScore);
                    int playersWithMaxScore = scoresController.PlayerStates.Count(ps => ps.currentScore == maxScore);
                    if (playersWithMaxScore == 1)
                    {
                        ended = true;
                        matchResults.winningPlayerNumber = scoresController.PlayerStates.First(ps => ps.currentScore == maxScore).playerNumber;
                    }
                }
            }

            return ended;
        }

        /// <summary>
        /// Counts sides with anyone not dead for real. The winner field is overwritten for each
        /// living side, so it names the survivor when exactly one remains. If none remain the match
        /// also ends, and the winner stays NONE, which IsDraw reports as a draw.
        /// </summary>
        bool CheckTermination_Lives(MatchResults matchResults)
        {
            bool ended = false;
            GameModeConfig gmConfig = matchConfig.gmConfig;

            if (gmConfig.teamsEnabled)
            {
                int teamsAlive = 0;
                foreach (var teamState in scoresController.TeamStates)
                {
                    bool teamHasAnyPlayerAlive = actorsController.GetActorsOfTeam(teamState.teamNumber).Any(a => !a.Life.IsDeadForReal);
                    if (teamHasAnyPlayerAlive)
                    {
                        matchResults.winningTeamNumber = teamState.teamNumber;
                        teamsAlive++;
                    }
                }

                ended = teamsAlive <= 1;
            }
            else
            {
                int actorsAlive = 0;
                foreach (var playerState in scoresController.PlayerStates)
                {
                    bool playerCharacterIsAlive = !actorsController.GetActorOfPlayer(playerState.playerNumber).Life.IsDeadForReal;
                    if (playerCharacterIsAlive)
                    {
                        matchResults.winningPlayerNumber = playerState.playerNumber;
                        actorsAlive++;
                    }
                }

                ended = actorsAlive <= 1;
            }

            return ended;
        }

        /// <summary>
        /// Resumes first, so a match reset while paused gets timeScale back to 1 before the clock
        /// restarts from zero; listeners reset their own state on onResetMatch.
        /// </summary>
        void ResetMatch()
        {
            ShowOverlays(false);
            ResumeMatch();
            matchTimeElapsed = 0;
            onResetMatch.Trigger();
        }

        /// <summary>
        /// StartMatch is deferred by the mode's prepareSeconds with matchPlaying still false, so
        /// deaths in that window score nothing and no end checks run.
        /// </summary>
        public void RestartMatch()
        {
            ResetMatch();
            PrepareMatch();
            this.InvokeMethod(StartMatch, matchConfig.gmConfig.prepareSeconds);
        }

        void PrepareMatch()
        {
            onPrepareMatch.Trigger();
            matchPrepared = true;
        }

        void StartMatch()
        {
            ShowOverlays(true);
            matchPlaying = true;
            matchStarted = true;

            StartMatchTime();
            onStartMatch.Trigger();
        }

        /// <summary>
        /// Stops the clock before the end handlers run, so readers see the final time. When auto
        /// restart is on, the restart is scheduled alongside the exit (not on a quit), so
        /// restartMatchDelay and exitMatchSeconds decide which one runs first.
        /// </summary>
        void EndMatch(bool quitting = false)
        {
            matchPlaying = false;
            StopMatchTime();

            if (GameController.I.MatchConfig.autoRestartMatch && !quitting)
                this.InvokeMethod(RestartMatch, restartMatchDelay);

            onEndMatch.Trigger();

            // A quit exits at once; a normal end defers the exit by the mode's exitMatchSeconds.
            if (quitting)
                ExitMatch();
            else
                this.InvokeMethod(ExitMatch, GameController.I.MatchConfig.gmConfig.exitMatchSeconds);
        }

        /// <summary>
        /// Resumes first so timeScale is 1 again before the exit. The results record isQuit and
        /// name no winner, since both winner fields keep their NONE defaults.
        /// </summary>
        public void QuitMatch()
        {
            ResumeMatch();

            var ms = new MatchResults()
            {
                isQuit = true,
            };
            BuildMatchResults(ms);

            EndMatch(true);
        }

        void ExitMatch()
        {
            ShowOverlays(false);
            onExitMatch.Trigger();
        }

        public float MatchTimeElapsed
        {
            get { return matchTimeElapsed; }
        }
        public float MatchTimeRemaining
        {
            // Never negative: a 90-second limit with 95 seconds elapsed gives 0.
            get { return Mathf.Max(0, matchConfig.gmConfig.timeLimit - matchTimeElapsed); }
        }

        /// <summary>
        /// The exact zero comparison holds because Mathf.Max returns exactly 0 once the limit is
        /// reached.
        /// </summary>
        public bool IsOvertime
        {
            get { return MatchTimeRemaining == 0; }
        }

        void StartMatchTime()
        {
            matchTimeCO = StartCoroutine(CountMatchTimeCO());
        }
        /// <summary>
        /// Nulls the handle so a second stop does nothing.
        /// </summary>
        void StopMatchTime()
        {
            if (matchTimeCO != null)
            {
                StopCoroutine(matchTimeCO);
                matchTimeCO = null;
            }
        }
        /// <summary>
        /// Adds scaled frame time, so the timeScale of 0 set by PauseMatch freezes the count
        /// without stopping the coroutine.
        /// </summary>
        IEnumerator CountMatchTimeCO()
        {
            while (true)
            {
                matchTimeElapsed += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// The paused guard makes repeated calls fire onPauseMatch only once; overlays stay hidden
        /// while paused.
        /// </summary>
        public void PauseMatch()
        {
            if (paused)
                return;

            ShowOverlays(false);
            Time.timeScale = 0;
            paused = true;

            onPauseMatch.Trigger();
        }

        public void ResumeMatch()
        {
            if (!paused)
                return;

            ShowOverlays(true);
            Time.timeScale = 1;
            paused = false;

            onResumeMatch.Trigger();
        }

        /// <summary>
        /// Toggles each direct child of the overlay canvas and leaves the canvas object itself
        /// active.
        /// </summary>
        public void ShowOverlays(bool show)
        {
            foreach (Transform t in overlayHeaderCanvasGO.transform)
            {
                if (t == overlayHeaderCanvasGO.transform)
                    continue;

                t.gameObject.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Results of a finished match. Both winners start as NONE, which IsDraw reads as a draw.
    /// </summary>
    [Serializable]
    public class MatchResults
    {
        public TeamState[] teamStates;
        public PlayerState[] playerStates;
        public TeamNumber winningTeamNumber;
        public PlayerNumber winningPlayerNumber;
        public bool isQuit;

        public MatchResults()
        {
            winningTeamNumber = TeamNumber.NONE;
            winningPlayerNumber = PlayerNumber.NONE;
        }

        public bool IsQuit { get { return isQuit; } }

        public TeamState GetTeamState(TeamNumber teamNumber)
        {
            return teamStates.FirstOrDefault(ts => ts.teamNumber == teamNumber);
        }

        public PlayerState GetPlayerState(PlayerNumber plNumber)
        {
            return playerStates.FirstOrDefault(ps => ps.playerNumber == plNumber);
        }

        /// <summary>
        /// Reads the current team setting from the config manager rather than anything stored with
        /// the results, so it follows whichever mode is selected when it is called.
        /// </summary>
        public bool IsDraw()
        {
            if (MonoSingleton<GameController>.I.MatchConfigManager.TeamsAreEnabled)
                return winningTeamNumber == TeamNumber.NONE;
            else
                return winningPlayerNumber == PlayerNumber.NONE;
        }
    }

    [Serializable]
    public class PlayerState
    {
        public PlayerNumber playerNumber;
        public int currentScore;
    }

    [Serializable]
    public class TeamState
    {
        public TeamNumber teamNumber;
        public int currentScore;
    }
}
