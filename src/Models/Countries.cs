using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The countries and towns in play order, and the player's place among them. Progress lives in
    /// Prefs (per language): each town's level and whether its first playthrough is still on.
    /// </summary>
    public class Countries : Singleton<Countries>
    {
        public readonly List<Country> CountriesGame = new List<Country>();

        /// <summary>
        /// The achievement id of each country, by country id.
        /// </summary>
        public readonly List<string> Achievements = new List<string>();

        public Town CurrentTown { get; private set; }

        private Prefs _prefs;

        private Countries()
        {
        }

        /// <summary>
        /// Reads Resources/Countries: one country a line, in play order: its code (the text key of
        /// its name), then its towns as key:levels, e.g. "italy rome:3 venice:2".
        /// </summary>
        public void Load()
        {
            _prefs = Singleton<Prefs>.Instance;
            CountriesGame.Clear();
            Achievements.Clear();
            Town previous = null;
            foreach (var line in Resources.Load<TextAsset>("Countries").text.Split('\n'))
            {
                var parts = line.Split(new[] { ' ', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                var country = new Country(CountriesGame.Count, parts[0]);
                foreach (var part in parts.Skip(1))
                {
                    var townParts = part.Split(':');
                    previous = new Town(country, country.Towns.Count, townParts[0], int.Parse(townParts[1]),
                        previous == null ? 0 : previous.MaxGlobalLevel + 1, previous);
                    country.Towns.Add(previous);
                }
                CountriesGame.Add(country);
                Achievements.Add("achievement_" + country.Code);
            }
            UpdateLevels(true);
        }

        /// <summary>
        /// After a language change the current town is that language's furthest town.
        /// </summary>
        public void UpdateLevels(bool languageChanged)
        {
            if (languageChanged)
                CurrentTown = FurthestTown();
        }

        public void CurrentPositionTown(Town town)
        {
            CurrentTown = town;
        }

        /// <summary>
        /// The pending flight of the last country award: from that country's last town to the next
        /// country's first town. Empty when there is none.
        /// </summary>
        public List<Town> PreviousNext()
        {
            var id = _prefs.AdwardsLastId;
            return id >= 0 && id + 1 < CountriesGame.Count
                ? new List<Town> { CountriesGame[id].Towns[CountriesGame[id].Towns.Count - 1], CountriesGame[id + 1].Towns[0] }
                : new List<Town>();
        }

        /// <summary>
        /// Called when the current level is won. A first playthrough raises the global level.
        /// After a town's last level the town starts again at level 0 for replays, its first
        /// playthrough ends and the furthest town becomes current (the next one, or this one when
        /// it is the last town of all).
        /// </summary>
        public void NextLevel()
        {
            var town = CurrentTown;
            var level = town.LocalCurrentLevel + 1;
            if (town.FirstGame)
                _prefs.CurrentLevel = town.MinGlobalLevel + level;
            if (!town.LastLevel)
            {
                _prefs.SetCurrentLevelTown(town.CurrentCountry.Id, town.Id, level);
                return;
            }
            _prefs.SetCurrentLevelTown(town.CurrentCountry.Id, town.Id, 0);
            _prefs.SetTownLevelFirstGame(town.CurrentCountry.Id, town.Id, false);
            CurrentTown = FurthestTown();
        }

        private Town FurthestTown()
        {
            var towns = CountriesGame.SelectMany(country => country.Towns);
            return towns.FirstOrDefault(town => town.FirstGame) ?? towns.Last();
        }
    }
}
