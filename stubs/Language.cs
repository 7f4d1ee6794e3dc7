// Stand-in for the localisation library (Language.LanguageService): GetFromFile looks a key up in the
// strings file of the current language, Resources/Language/<language> (lines "key=value"), and gives
// the fallback where the key is missing.
using System.Collections.Generic;
using UnityEngine;

namespace Language
{
    public class LanguageService
    {
        public static LanguageService Instance { get; } = new LanguageService();

        public string CurrentLanguage { get; set; } = "English";

        private Dictionary<string, string> strings;

        public string GetFromFile(string key, string fallback)
        {
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                TextAsset file = Resources.Load("Language/" + CurrentLanguage) as TextAsset;
                foreach (string line in file?.text.Split('\n') ?? new string[0])
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return strings.TryGetValue(key, out string s) ? s : fallback;
        }
    }
}
