/*
 * Shows pause-screen hints based on match state: home and resume only in the match scene once the
 * match is prepared, and continue only in the match scene before the match starts. While enabled,
 * the end of match loading turns the continue hint on.
 */
using UnityEngine;

namespace WeldeMex.UI {
public class UIPauseReminders : MonoBehaviour {
    #region Inspector
    public GameObject homeReminder;
    public GameObject resumeReminder;
    public GameObject continueReminder;
    #endregion

    #region UI events
    void OnEnable() {
        // Because && short-circuits, MatchController.I is only read when AreWeInMatchScene is
        // true.
        homeReminder.SetActive(GameController.I.AreWeInMatchScene && MatchController.I.IsMatchPrepared);
        resumeReminder.SetActive(GameController.I.AreWeInMatchScene && MatchController.I.IsMatchPrepared);
        continueReminder.SetActive(GameController.I.AreWeInMatchScene && !MatchController.I.IsMatchStarted);

        GameController.I.onMatchLoadingEnd += HandleMatchLoadingEnd;
    }

    void OnDisable () {
        GameController.I.onMatchLoadingEnd -= HandleMatchLoadingEnd;
    }

    private void HandleMatchLoadingEnd () {
        continueReminder.SetActive(true);
    }
    #endregion
}
}
