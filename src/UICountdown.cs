/*
 * Shows a numbered image countdown before a match when the game mode enables it. On match prepare
 * it waits countdownAppearTime. It then shows images from countdownFrom down to 1 for one second
 * each, raising OnCountdownTick with each number. Finally it shows images[0] and raises
 * OnCountdownEnd, which UISfxHandler turns into sounds. Match start hides every image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
    public class UICountdown : MonoBehaviour
    {
        public System.Action<int> OnCountdownTick;
        public System.Action OnCountdownEnd;

        public int countdownFrom = 3;

        public Image[] images;

        /// <summary>
        /// Start event method.
        /// </summary>
        void Start()
        {
            // When the countdown is off, no match events are subscribed, so neither countdown
            // event ever fires.
            if (!MonoSingleton<GameController>.I.MatchConfig.gmConfig.showCountdown)
            {
                gameObject.SetActive(false);
                return;
            }

            MonoSingleton<MatchController>.I.onPrepareMatch += HandlePrepareMatch;
            MonoSingleton<MatchController>.I.onStartMatch += HandleStartMatch;

            Hide();
        }

        /// <summary>
        /// Handles MatchController.onPrepareMatch
        /// </summary>
        void HandlePrepareMatch()
        {
            StartCoroutine(CountdownCO());
        }

        /// <summary>
        /// Executes the countdown.
        /// </summary>
        System.Collections.IEnumerator CountdownCO()
        {
            // images[i] is the image for number i, so the array needs countdownFrom + 1 entries;
            // images[0] is the one left showing when the count ends.
            if (images.Length == 0)
            {
                yield break;
            }

            yield return new WaitForSeconds(MonoSingleton<GameController>.I.MatchConfig.gmConfig.countdownAppearTime);

            // With countdownFrom 3, images 3, 2 and 1 each show for one second with ticks 3, 2 and
            // 1. Then images[0] stays visible until HandleStartMatch hides it.
            int countdown = countdownFrom;
            while (countdown > 0)
            {
                images[countdown].enabled = true;
                images[countdown].GetComponent<Animation>().Play();
                OnCountdownTick.Trigger(countdown);
                yield return new WaitForSeconds(1.0f);
                images[countdown].enabled = false;
                countdown--;
            }
            images[countdown].enabled = true;
            images[countdown].GetComponent<Animation>().Play();
            OnCountdownEnd.Trigger();
        }

        /// <summary>
        /// Handles MatchController.onStartMatch
        /// Disables the UI Countdown.
        /// </summary>
        void HandleStartMatch()
        {
            Hide();
        }

        /// <summary>
        /// Hide the UI Countdown.
        /// </summary>
        public void Hide()
        {
            foreach (Image img in images)
            {
                img.enabled = false;
            }
        }
    }
}
