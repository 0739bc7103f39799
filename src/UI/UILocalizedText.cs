using UnityEngine;
using TMPro;

using SmartLocalization;

namespace WeldeMex.UI {
public class UILocalizedText : MonoBehaviour {
    public string localizedKey = "INSERT_KEY_HERE";

    /// <summary>
    /// Applies the text immediately, then again whenever the language changes.
    /// </summary>
    void Start () {
        var languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        OnChangeLanguage(languageManager);
    }

    void OnDestroy () {
        // if we close the scene and the manager is also destroyed, we don't want to error with missing manager
        if (!LanguageManager.HasInstance) {
            return;
        }
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage (LanguageManager languageManager) {
        // Needs a TextMeshProUGUI on the same object.
        var textUI = GetComponent<TextMeshProUGUI>();
        textUI.text = LanguageManager.Instance.GetTextValue(localizedKey);
    }
}
}
