/*
 * Picks the UI language on load. The newest instance replaces any earlier one, clears the
 * language-change handlers and switches to the device culture if supported, otherwise English.
 */
using UnityEngine;
using SmartLocalization;

public class LanguageSetter : MonoBehaviour {

    private static LanguageSetter m_Instance = null;
    // Singleton
    public static LanguageSetter Instance
    {
        get { return m_Instance; }
    }

    void Awake()
    {
        if (m_Instance != null)
        {
            // Destroys the earlier instance's whole GameObject, not just the component.
            Destroy(m_Instance.gameObject);
        }
        m_Instance = this;
        LanguageManager.Instance.OnChangeLanguage = null;

        var defaultLanguage = LanguageManager.Instance.GetDeviceCultureIfSupported();
        if(defaultLanguage == null)
        {
            defaultLanguage = LanguageManager.Instance.GetCultureInfo("en");
        }

        LanguageManager.Instance.ChangeLanguage(defaultLanguage.languageCode);
    }
}
