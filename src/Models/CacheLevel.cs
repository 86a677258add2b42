using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The levels of the current language, from Resources/Levels/{language}: one level a line, its
    /// words separated by spaces, each one in the dictionary. The levels are dealt to the towns in
    /// play order and start again from the first line when the lines run out.
    /// </summary>
    public class CacheLevel : Singleton<CacheLevel>
    {
        private readonly List<List<int>> _levels = new List<List<int>>();
        private Prefs.Language? _language;

        private CacheLevel()
        {
        }

        /// <summary>
        /// The word ids of that level; empty where there is no such level.
        /// </summary>
        public List<int> GetLevels(int idCountry, int idTown, int idLevel)
        {
            var language = Singleton<Prefs>.Instance.CurrentLanguage;
            if (_language != language)
                Load(language);

            var town = Singleton<Countries>.Instance.CountriesGame.ElementAtOrDefault(idCountry)
                ?.Towns.ElementAtOrDefault(idTown);
            if (town == null || idLevel >= town.CountLevel)
                return new List<int>();

            return new List<int>(_levels[(town.MinGlobalLevel + idLevel) % _levels.Count]);
        }

        private void Load(Prefs.Language language)
        {
            var gameWords = Singleton<GameWords>.Instance;
            gameWords.LoadWords();
            _levels.Clear();
            foreach (var line in Resources.Load<TextAsset>("Levels/" + language).text.Split('\n'))
            {
                var words = line.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    _levels.Add(words.Select(gameWords.IndexWord).ToList());
            }
            _language = language;
        }
    }
}
