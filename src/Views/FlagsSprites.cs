/*
 * Loads a country's flag sprite from Resources under "flag_" plus the country code, using the id
 * as an index into the game's country list.
 */
using MainApplication.Models;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// The flag of each country.
    /// </summary>
    public class FlagsSprites : MonoBehaviour
    {
        public Sprite GetSprite(int idCountry)
        {
            return Resources.Load<Sprite>("flag_" + Singleton<Countries>.Instance.CountriesGame[idCountry].Code);
        }
    }
}
