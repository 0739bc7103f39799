/*
 * Logo menu that sets time scale back to 1, waits until the Android TV hide panel is no longer
 * active, then waits delay seconds and shows the splash screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UILogoScreen : UIMenu {
    public float delay = 3f;

    private void OnEnable() {
        Time.timeScale = 1f;
        StartCoroutine(LoadingCO());
    }

    private IEnumerator LoadingCO() {
        while (AndroidTV.AndroidTVManager.I.hidePanelGO.activeInHierarchy)
            yield return null;

        yield return new WaitForSeconds(delay);
        MonoSingleton<UIManager>.I.ShowMenu(UIMenuType.SplashScreen, false);
    }
}
}
