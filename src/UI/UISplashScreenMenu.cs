/*
 * Splash menu that fills a loading bar over a randomised fake delay each time it appears. When the
 * bar is full, it swaps the bar for the next prompt and sends a change to the initial page through
 * the remote navigation manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace WeldeMex.UI {
public class UISplashScreenMenu : UIMenu {

    #region Inspector
    public RectTransform nextUI;
    public RectTransform loadingBarUI;
    public Slider slider;
    public float fakeLoadingTime = 4f;
    #endregion

    #region overrides
    protected override void OnAppear () {
        StartCoroutine(LoadingCO());
    }

    private IEnumerator LoadingCO() {
        nextUI.gameObject.SetActive(false);
        loadingBarUI.gameObject.SetActive(true);
        var ratio = 0f;
        // Each step waits a random 0 to 0.5 s and adds that time divided by fakeLoadingTime. With
        // 4 s the average wait is 0.25 s, so about 16 steps fill the bar.
        while (ratio < 1f) {
            var dt = UnityEngine.Random.value * 0.5f;
            yield return new WaitForSeconds(dt);
            ratio += dt / fakeLoadingTime;
            slider.value = ratio;
        }
        // The last step can push ratio past 1, so the bar is set to exactly full.
        ratio = 1f;
        slider.value = ratio;
        loadingBarUI.gameObject.SetActive(false);
        nextUI.gameObject.SetActive(true);
        UIRemoteNavigationManager.I.SendChangeMenu(UIMenuType.InitialPage);
    }
    #endregion
}
}
