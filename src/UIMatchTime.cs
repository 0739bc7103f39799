/*
 * Shows the remaining match time as mm:ss when the game mode enables it. The text is red and an
 * overtime badge appears during overtime, and the text turns grey while paused. Match events drive
 * it: prepare hides it, start shows it and begins a per-frame refresh coroutine, pause and end
 * stop that coroutine, and resume restarts it only if the object is active.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
    public class UIMatchTime : MonoBehaviour
    {
        public TextMeshProUGUI timeTextUI;
        public Image overtimeImage;

        void Start()
        {
            MatchConfig mConfig = MonoSingleton<GameController>.I.MatchConfig;
            // With the time hidden, no match events are subscribed and the object stays off.
            if (!mConfig.gmConfig.showTime)
            {
                gameObject.SetActive(false);
                return;
            }

            MonoSingleton<MatchController>.I.onPrepareMatch += HandlePrepareMatch;
            MonoSingleton<MatchController>.I.onStartMatch += HandleStartMatch;
            MonoSingleton<MatchController>.I.onEndMatch += HandleEndMatch;
            MonoSingleton<MatchController>.I.onPauseMatch += HandlePauseMatch;
            MonoSingleton<MatchController>.I.onResumeMatch += HandleResumeMatch;
            overtimeImage.gameObject.SetActive(false);
        }

        void HandlePrepareMatch()
        {
            // Hidden during the prepare phase and shown again by HandleStartMatch.
            gameObject.SetActive(false);
        }

        void HandlePauseMatch()
        {
            StopAllCoroutines();
            timeTextUI.color = Color.grey;
        }

        void HandleResumeMatch()
        {
            // Unity cannot start a coroutine on an inactive object, for example after a resume
            // that arrives while the timer is hidden, so the refresh restarts only when the object
            // is active.
            if (isActiveAndEnabled)
            {
                StartCoroutine(ShowTimeCO());
            }
            timeTextUI.color = TimeTextColor;
        }

        void HandleStartMatch()
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowTimeCO());
        }

        IEnumerator ShowTimeCO()
        {
            while (true)
            {
                // Only minutes and seconds are shown and fractions are dropped, so 3725 seconds (1
                // h 2 m 5 s) appears as 02:05.
                TimeSpan t = TimeSpan.FromSeconds(MonoSingleton<MatchController>.I.MatchTimeRemaining);
                timeTextUI.text = string.Format("{0:D2}:{1:D2}",
                               t.Minutes,
                                t.Seconds);
                timeTextUI.color = TimeTextColor;

                overtimeImage.gameObject.SetActive(MonoSingleton<MatchController>.I.IsOvertime);

                // Refreshes once per frame until pause or match end stops it.
                yield return null;
            }
        }

        Color TimeTextColor
        {
            get
            {
                return MonoSingleton<MatchController>.I.IsOvertime ? Color.red : Color.white;
            }
        }

        private void HandleEndMatch()
        {
            // The last time drawn stays on screen after the match ends.
            StopAllCoroutines();
            overtimeImage.gameObject.SetActive(false);
        }
    }
}
