using System.Collections.Generic;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The interface texts of the current language, from Resources/Texts/{language}: one
    /// key=value a line, '#' lines are comments. A missing key gives the key itself.
    /// </summary>
    public class Localized : Singleton<Localized>
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        private Localized()
        {
            UpdateLocalized();
        }

        public string GetLanguageText(string key)
        {
            return _texts.GetValueOrDefault(key, key);
        }

        /// <summary>
        /// Reloads the texts after a language change.
        /// </summary>
        public void UpdateLocalized()
        {
            _texts.Clear();
            var asset = Resources.Load<TextAsset>("Texts/" + Singleton<Prefs>.Instance.CurrentLanguage);
            foreach (var raw in asset.text.Split('\n'))
            {
                var line = raw.TrimEnd('\r');
                var index = line.IndexOf('=');
                if (index > 0 && line[0] != '#')
                    _texts[line.Substring(0, index)] = line.Substring(index + 1);
            }
        }
    }
}
