using MainApplication.Models.Singletons;

namespace MainApplication.Models
{
    /// <summary>
    /// A town of a country. Its progress is read from Prefs on every use, in the current language.
    /// </summary>
    public class Town
    {
        /// <summary>
        /// The index inside its country.
        /// </summary>
        public readonly int Id;

        public readonly Country CurrentCountry;

        /// <summary>
        /// The text key of the town's name.
        /// </summary>
        public readonly string Key;

        public readonly int CountLevel;

        /// <summary>
        /// The global number of the town's first level: the levels of all towns before it.
        /// </summary>
        public readonly int MinGlobalLevel;

        private readonly Town _previous;

        public Town(Country country, int id, string key, int countLevel, int minGlobalLevel, Town previous)
        {
            CurrentCountry = country;
            Id = id;
            Key = key;
            CountLevel = countLevel;
            MinGlobalLevel = minGlobalLevel;
            _previous = previous;
        }

        public int MaxGlobalLevel => MinGlobalLevel + CountLevel - 1;

        public int LocalCurrentLevel => Singleton<Prefs>.Instance.GetCurrentLevelTown(CurrentCountry.Id, Id);

        public bool LastLevel => LocalCurrentLevel >= CountLevel - 1;

        /// <summary>
        /// True until the town's first playthrough ends.
        /// </summary>
        public bool FirstGame => Singleton<Prefs>.Instance.GetTownLevelFirstGame(CurrentCountry.Id, Id);

        /// <summary>
        /// Open to play: the very first town, or the town after one already played through.
        /// </summary>
        public bool ActivityTown => _previous == null || !_previous.FirstGame;

        /// <summary>
        /// The level's label for analytics: country, town and level, counted from 1.
        /// </summary>
        public string DescriptionLevel => $"{CurrentCountry.Id + 1}-{Id + 1}-{LocalCurrentLevel + 1}";
    }
}
