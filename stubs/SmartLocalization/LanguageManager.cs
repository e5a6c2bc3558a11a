// Stand-in for SmartLocalization's LanguageManager: a small replacement of our own, not the vendor's code.
// One file per language, Resources/Localization/<code>.txt (codes of LanguageListGameSupport with '_' turned to '-'),
// UTF-8, one "key=value" per line, split at the first '='. English is loaded when the instance is created.
// As the vendor's, the instance is an object kept over scene loads: Host.Reset forgets it with the other objects.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager manager);

    /// <summary>
    /// A plain class here; SmartLocalization's LanguageManager is a MonoBehaviour on its own
    /// GameObject.
    /// </summary>
    public class LanguageManager
    {
        // English names of the languages that have a file.
        private static readonly Dictionary<string, string> englishNames = new Dictionary<string, string>
        {
            { "ru", "Russian" },
            { "en", "English" },
            { "ar", "Arabic" },
            { "fo", "Faroese" },
            { "vi", "Vietnamese" },
            { "id", "Indonesian" },
            { "es", "Spanish" },
            { "es-MX", "Spanish (Mexico)" },
            { "zh-CHT", "Chinese (Traditional)" },
            { "zh-CHS", "Chinese (Simplified)" },
            { "ko", "Korean" },
            { "ms", "Malay" },
            { "de", "German" },
            { "pl", "Polish" },
            { "pt-BR", "Portuguese (Brazil)" },
            { "pt", "Portuguese" },
            { "th", "Thai" },
            { "tr", "Turkish" },
            { "uk", "Ukrainian" },
            { "fr", "French" },
            { "hi", "Hindi" },
            { "sv", "Swedish" },
            { "ja", "Japanese" },
            { "fa", "Persian" }
        };

        internal static LanguageManager instance;

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        private LanguageManager()
        {
            Load("en");
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        // Null for a key the language does not have, as in SmartLocalization.
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && texts.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        // A code without a file leaves the current language as it is.
        public void ChangeLanguage(string languageCode)
        {
            if (Load(languageCode) && OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        // The machine's language without its region, e.g. "English"; "English" for the invariant culture.
        public string GetSystemLanguageEnglishName()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (culture.Name == "")
            {
                return "English";
            }
            string name = culture.EnglishName;
            int region = name.IndexOf(" (");
            return region < 0 ? name : name.Substring(0, region);
        }

        public bool IsLanguageSupportedEnglishName(string englishName)
        {
            foreach (string name in englishNames.Values)
            {
                if (name == englishName || name.StartsWith(englishName + " ("))
                {
                    return true;
                }
            }
            return false;
        }

        // The code of the machine's language if a file exists for it (first with its region, e.g. "pt-BR"), else "en".
        public string GetSupportedSystemLanguageCode()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (culture.Name == "")
            {
                return "en";
            }
            string code = culture.Name;
            if (culture.TwoLetterISOLanguageName == "zh")
            {
                bool traditional = code.Contains("Hant") || code.EndsWith("TW") || code.EndsWith("HK") || code.EndsWith("MO");
                code = traditional ? "zh-CHT" : "zh-CHS";
            }
            if (Find(code) != null)
            {
                return code;
            }
            if (Find(culture.TwoLetterISOLanguageName) != null)
            {
                return culture.TwoLetterISOLanguageName;
            }
            return "en";
        }

        private static TextAsset Find(string code)
        {
            return Resources.Load<TextAsset>("Localization/" + code);
        }

        private bool Load(string code)
        {
            TextAsset file = Find(code);
            if (file == null)
            {
                return false;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string line in file.text.Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    loaded[line.Substring(0, equals)] = line.Substring(equals + 1).TrimEnd('\r');
                }
            }
            texts = loaded;
            return true;
        }
    }
}
