// Replacement for the SmartLocalization library: loads one language file at a time from
// Resources/Localization/Language.<code> (lines of "Key=Value") and reads its texts.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
    }

    public class LanguageManager
    {
        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        private LanguageManager()
        {
            ChangeLanguage("en");
        }

        public static LanguageManager Instance
        {
            get { return _instance ?? (_instance = new LanguageManager()); }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>
        /// A language without a file keeps the one loaded.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            var file = Resources.Load<TextAsset>("Localization/Language." + languageCode);
            if (file == null)
            {
                Debug.LogError("No language file for " + languageCode);
                return;
            }
            _texts.Clear();
            foreach (var line in file.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    _texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
        }

        public string GetTextValue(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
