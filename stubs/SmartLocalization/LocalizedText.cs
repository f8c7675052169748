// Replacement for the SmartLocalization library's LocalizedText component (own code written from the game's calls).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Sets the Text on its own object to the text of localizedKey in the loaded language,
    /// string.Format'ed with the values given by ChangeValues/ChangeKeyAndValues (kept until replaced).
    /// Refreshes on Start, OnEnable, every change of key or values, and every language change.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey = "";

        object[] values;

        void Start()
        {
            Subscribe();
            Refresh();
        }

        void OnEnable()
        {
            Subscribe();
            Refresh();
        }

        void OnDisable()
        {
            Unsubscribe();
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        public void ChangeKey(string key)
        {
            localizedKey = key;
            Refresh();
        }

        public void ChangeValues(params object[] values)
        {
            this.values = values;
            Refresh();
        }

        public void ChangeKeyAndValues(string key, params object[] values)
        {
            localizedKey = key;
            this.values = values;
            Refresh();
        }

        // LanguageSetter clears the manager's handlers in its Awake, which may come after this
        // object's OnEnable in the same scene: Start subscribes again. Removing first avoids doubles.
        void Subscribe()
        {
            LanguageManager manager = LanguageManager.Instance;
            manager.OnChangeLanguage -= OnChangeLanguage;
            manager.OnChangeLanguage += OnChangeLanguage;
        }

        void Unsubscribe()
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        void OnChangeLanguage(LanguageManager manager)
        {
            if (this == null)
            {
                manager.OnChangeLanguage -= OnChangeLanguage;
                return;
            }
            Refresh();
        }

        void Refresh()
        {
            if (string.IsNullOrEmpty(localizedKey))
                return;
            Text text = GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("LocalizedText on '" + name + "' has no Text to set");
                return;
            }
            string value = LanguageManager.Instance.GetTextValue(localizedKey);
            if (values != null && values.Length > 0 && value != null)
            {
                try
                {
                    value = string.Format(value, values);
                }
                catch (FormatException)
                {
                    Debug.LogWarning("LocalizedText: text of '" + localizedKey + "' does not fit its " + values.Length + " value(s)");
                }
            }
            text.text = value;
        }
    }
}
