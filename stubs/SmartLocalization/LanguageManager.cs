// Stand-in for the Smart Localization plug-in: reads Resources/Localization/<code>.txt (key=value lines) beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        // Stand-in: the code of the language whose data is loaded (null until one is).
        private string LoadedLanguage { get; set; }

        public void ChangeLanguage(string languageCode)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt");
            if (!File.Exists(path))
            {
                Debug.LogWarning("[localization] no data for '" + languageCode + "': the language stays '" + LoadedLanguage + "'");
                return;
            }
            var loaded = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            texts = loaded;
            LoadedLanguage = languageCode;
        }

        public string GetTextValue(string key)
        {
            string value;
            // In this stub a missing or null key returns the key itself, while Smart Localization
            // logs an error and returns null.
            return key != null && texts.TryGetValue(key, out value) ? value : key;
        }
    }
}
