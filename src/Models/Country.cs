using System.Collections.Generic;

namespace MainApplication.Models
{
    public class Country
    {
        /// <summary>
        /// The index in Countries.CountriesGame.
        /// </summary>
        public readonly int Id;

        /// <summary>
        /// The text key of the country's name.
        /// </summary>
        public readonly string Code;

        public readonly List<Town> Towns = new List<Town>();

        public Country(int id, string code)
        {
            Id = id;
            Code = code;
        }

        public bool LastTown(Town town)
        {
            return Towns[Towns.Count - 1] == town;
        }
    }
}
