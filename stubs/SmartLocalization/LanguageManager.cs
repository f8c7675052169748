// Replacement for the SmartLocalization library's LanguageManager (own code written from the game's calls).
//
// Language file format (one file per language, shipped under the game's Resources folder):
//   path       src/Resources/Localization/Language.<code>.txt   e.g. Language.en.txt
//              loaded as Resources.Load<TextAsset>("Localization/Language.<code>")
//   encoding   UTF-8 (a leading byte order mark is ignored)
//   lines      key=value   one entry a line; the key is everything before the first '=', trimmed;
//                          the value is everything after it, kept as is (no trimming)
//              blank lines and lines whose first non-blank character is '#' are ignored
//   escapes    in values, \n is a newline and \\ a backslash
//   values     may hold string.Format placeholders {0}, {1}... filled by LocalizedText's values
//   example    [You]=You
//              [Gemsx2Video]=Watch a video to get {0} more gems?
// English ("en") is the only language shipped; it is loaded at first use and is the fallback when
// the device's language has no file. A key missing from the loaded file logs a warning and
// GetTextValue returns the key itself, so the gap shows on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>A supported language; only its code is used by the game.</summary>
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager
    {
        public const string DefaultLanguage = "en";
        const string FilePrefix = "Localization/Language.";

        static LanguageManager instance;

        /// <summary>Called with this manager after every ChangeLanguage (a plain delegate field, as the library's).</summary>
        public ChangeLanguageEventHandler OnChangeLanguage;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        string loadedCode;

        static LanguageManager()
        {
            Engine.OnReset += () => instance = null;
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load(DefaultLanguage);
                }
                return instance;
            }
        }

        /// <summary>The text of key in the loaded language; the key itself (with a warning) when it is missing.</summary>
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && texts.TryGetValue(key, out value))
                return value;
            Debug.LogWarning("LanguageManager: no text for key '" + key + "' in language '" + loadedCode + "'");
            return key;
        }

        /// <summary>The device's language if a file ships for it, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            return GetCultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>The language with that code if a file ships for it, else null.</summary>
        public SmartCultureInfo GetCultureInfo(string languageCode)
        {
            return ReadFile(languageCode) != null ? new SmartCultureInfo(languageCode) : null;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("LanguageManager: language '" + languageCode + "' is not supported");
                return;
            }
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        bool Load(string languageCode)
        {
            string text = ReadFile(languageCode);
            if (text == null)
                return false;
            texts.Clear();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r').TrimStart('\uFEFF');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#')
                    continue;
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    Debug.LogWarning("LanguageManager: line without key=value in language '" + languageCode + "': " + line);
                    continue;
                }
                texts[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1));
            }
            loadedCode = languageCode;
            return true;
        }

        static string ReadFile(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
                return null;
            TextAsset asset = Resources.Load<TextAsset>(FilePrefix + languageCode);
            if (asset == null || string.IsNullOrEmpty(asset.text))
                return null;
            return asset.text;
        }

        static string Unescape(string value)
        {
            if (value.IndexOf('\\') < 0)
                return value;
            var sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length && (value[i + 1] == 'n' || value[i + 1] == '\\'))
                {
                    sb.Append(value[i + 1] == 'n' ? '\n' : '\\');
                    i++;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
