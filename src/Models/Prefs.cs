/*
 * Stores the game's settings and progress in Unity PlayerPrefs, and exposes each value as a
 * property or a get/set pair on one Prefs instance reached through Singleton<Prefs>. Each value
 * sits under a string key built from the readonly fields below. Booleans are stored as the ints 1
 * and 0, and lists as ';'-separated strings. Many keys also append the cached _language field, so
 * those values are kept apart per language, and that field changes only when CurrentLanguage is
 * read or written. Setting the coin count through SetHint(int) also reports an achievement and
 * refreshes the on-screen hint counters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using MainApplication.Utils;
using UnityEngine;

namespace MainApplication.Models
{
    public class Prefs : Singleton<Prefs>
    {
        /// <summary>
        /// Achievement id passed to StateController once the saved coin count reaches the
        /// configured threshold in SetHint(int).
        /// </summary>
        private const string AchievementManyCoinsId = "ACHIEVEMENT_MANY_COINS_ID";

        /// <summary>
        /// The text of each of these fields is the actual PlayerPrefs key, so changing one of these
        /// strings leaves values saved under the old text unreachable.
        /// </summary>
        private readonly string _firstLoading = "_firstLoading";
        private readonly string _currentLanguage = "_currentLangeage";
        private readonly string _languageApplication = "_languageApplication";
        private readonly string _hints = "_hints";
        private readonly string _ads = "_ads";
        private readonly string _currentLevel = "_currentLevel";
        private readonly string _currentLevelCountry = "_currentLevelCountry";
        private readonly string _countryFirstGame = "_countryFirstGame";
        private readonly string _words = "_words";
        private readonly string _hint = "_hint";
        private readonly string _pizza = "_pizza";

        private readonly string _shareCurrentStep = "_shareCurrentStep";
        private readonly string _promo = "_promo";
        private readonly string _purchaseMade = "_purchaseMade";
        private readonly string _priceMax = "_priceMax";
        private readonly string _countNotBuyPromo = "_countNotBuyPromo";
        private readonly string _promoActivity = "_promoActivity";
        private readonly string _currentLevelFriend = "_currentLevelFriend";
        private readonly string _energy = "_energy";
        private readonly string _extraWords = "_extraWords";
        private readonly string _showMapOnClickStart = "_showMapOnClickStart";
        private readonly string _adwardsLastId = "_adwardsLastId";
        private readonly string _beggarDialogShow = "_beggarDialogShow";
        private readonly string _beggarDateTime = "_beggarDateTime";
        private readonly string _dailyBonus = "_dayliBonus";
        private readonly string _dailyBonusDateTime = "_dailyBonusDateTime";
        private readonly string _allCountBonusComplete = "_allCountBonusComplete";
        private readonly string _musicAcitivy = "_musicActivity";
        private readonly string _soundAcitivy = "_soundActivity";
        private readonly string _notebooklist = "_notebooklist";
        private readonly string _sessionCode = "_sessionCode";
        private readonly string _joinVkGameActivity = "_joinVkGameActivity";
        private readonly string _joinVkGroupApplicationActivity = "_joinVkGroupApplicationActivity";
        private readonly string _cacheIds = "_cahseIds";
        private readonly string _giveMoneyAddFriends = "_giveMoneyAddFriends";
        private readonly string _playingLevelTime = "_playingLevelTime";
        private readonly string _spices = "_spices";
        private readonly string _tutorialPlayChef = "_tutorialPlayChef";
        private readonly string _addMoneyInSocial = "_addMoneyInSocial";
        private readonly string _inSocial = "_inSocial";

        private readonly string _videoTime = "_videoTime";

        /// <summary>
        /// Cached language that gets appended to per-language keys. It starts as the enum default
        /// En and is refreshed only by the CurrentLanguage getter or setter, so per-language reads
        /// made before CurrentLanguage is first touched use the En keys.
        /// </summary>
        private Language _language;

        public enum Language
        {
            En,
            De,
            Fr,
            Es,
            Pt,
            Ru,
            It
        }

        /// <summary>
        /// Private, so the one instance is reached through Singleton&lt;Prefs&gt;.Instance, as the
        /// request classes do.
        /// </summary>
        private Prefs()
        {
        }

        public bool FirstLoading
        {
            // A missing key defaults to 1, so a fresh install reads true until this is set to
            // false.
            get { return PlayerPrefs.GetInt(_firstLoading, 1) == 1; }
            set { PlayerPrefs.SetInt(_firstLoading, (value ? 1 : 0)); }
        }

        public Language CurrentLanguage
        {
            get
            {
                try
                {
                    // An absent key gives an empty string, which Enum.Parse rejects with
                    // ArgumentException, and an unknown name does the same; either way control
                    // goes to the fallback below.
                    _language = (Language) Enum.Parse(typeof (Language), PlayerPrefs.GetString(_currentLanguage));
                    return _language;
                }
                catch (ArgumentException)
                {
                    // Fallback: take the application language and write it back through the
                    // setter, so the next read parses and _language is updated in both branches.
                    _language = LanguageApplication;
                    CurrentLanguage = _language;
                    return _language;
                }
            }
            set
            {
                _language = value;
                PlayerPrefs.SetString(_currentLanguage, _language.ToString());
            }
        }

        public Language LanguageApplication
        {
            get
            {
                try
                {
                    return (Language) Enum.Parse(typeof (Language), PlayerPrefs.GetString(_languageApplication));
                }
                catch (ArgumentException)
                {
                    // On first use, map the device language to a supported Language, for example
                    // SystemLanguage.German becomes De and any unlisted language becomes En. The
                    // result is saved, so later runs keep it even if the device language changes.
                    var language = Language.En;

                    switch (Application.systemLanguage)
                    {
                        case SystemLanguage.Russian:
                            language = Language.Ru;
                            break;
                        case SystemLanguage.French:
                            language = Language.Fr;
                            break;
                        case SystemLanguage.Portuguese:
                            language = Language.Pt;
                            break;
                        case SystemLanguage.German:
                            language = Language.De;
                            break;
                        case SystemLanguage.Spanish:
                            language = Language.Es;
                            break;
                        case SystemLanguage.Italian:
                            language = Language.It;
                            break;
                        default:
                            language = Language.En;
                            break;
                    }

                    PlayerPrefs.SetString(_languageApplication, language.ToString());
                    return language;
                }
            }
        }

        /// <summary>
        /// Compares the stored application language, not CurrentLanguage, so on a Russian device
        /// this stays true after the player switches to another language.
        /// </summary>
        public bool IsCurrentLanguageSystemRussian
        {
            get { return LanguageApplication == Language.Ru; }
        }

        public int Hints
        {
            // Coin count. With nothing saved it starts at Store.StartMoney. The setter goes
            // through SetHint(int), so it also triggers the achievement check and the view
            // refresh.
            get { return PlayerPrefs.GetInt(_hint, UnitySingleton<Store>.Instance.StartMoney); }
            set { SetHint(value); }
        }

        public bool ActivityAds
        {
            get { return PlayerPrefs.GetInt(_ads, 1) == 1; }
            set { PlayerPrefs.SetInt(_ads, (value ? 1 : 0)); }
        }

        /// <summary>
        /// Saves the count, then reports the achievement at 100 percent whenever the count is at or
        /// above Settings.AchievementManyCoins (each such call reports again). Finally it tells
        /// every HintText found in the scene to redraw.
        /// </summary>
        public void SetHint(int hint)
        {
            PlayerPrefs.SetInt(_hint, hint);

            if (hint >= UnitySingleton<Settings>.Instance.AchievementManyCoins)
            {
                UnitySingleton<StateController>.Instance.SetReportProgress(AchievementManyCoinsId, 100f, null);
            }

            // The 'as' cast gives null instead of throwing when the result is not a HintText[],
            // which the null check below covers.
            var hintsText = UnityEngine.Object.FindObjectsOfType(typeof (Views.HintText)) as Views.HintText[];

            if (hintsText != null)
            {
                foreach (var hintText in hintsText)
                {
                    hintText.UpdateHint();
                }
            }
        }

        public int CurrentLevel
        {
            // Per-language level with a default of 0, for example key '_currentLevelRu' while
            // _language is Ru.
            get { return PlayerPrefs.GetInt(_currentLevel + _language, 0); }
            set { PlayerPrefs.SetInt(_currentLevel + _language, value); }
        }

        /// <summary>
        /// Reads or writes a named language's level directly. The argument must match a Language
        /// name such as 'Ru' to reach the same key that CurrentLevel uses.
        /// </summary>
        public int GetCurrentLevel(string language)
        {
            return PlayerPrefs.GetInt(_currentLevel + language, 0);
        }

        public void SetCurrentLevel(string language, int level)
        {
            PlayerPrefs.SetInt(_currentLevel + language, level);
        }

        public int GetCurrentLevelTown(int idCountry, int idTown)
        {
            // The key joins country id, key text, town id and language, for example country 2,
            // town 5 and Fr give '2_currentLevelCountry5Fr'.
            return PlayerPrefs.GetInt(idCountry + _currentLevelCountry + idTown + _language, 0);
        }

        public void SetCurrentLevelTown(int idCountry, int idTown, int level)
        {
            PlayerPrefs.SetInt(idCountry + _currentLevelCountry + idTown + _language, level);
        }

        public bool GetTownLevelFirstGame(int idCountry, int idTown)
        {
            // Defaults to true for a town that has never been stored.
            return PlayerPrefs.GetInt(idCountry + _countryFirstGame + idTown + _language, 1) == 1;
        }

        public void SetTownLevelFirstGame(int idCountry, int idTown, bool firstGame)
        {
            PlayerPrefs.SetInt(idCountry + _countryFirstGame + idTown + _language, (firstGame ? 1 : 0));
        }

        public List<int> GetOpenWords(int idCountry, int idTown)
        {
            // Opened word ids for one town, returned sorted ascending by StringToList. A missing
            // value gives an empty list.
            return StringToList(PlayerPrefs.GetString(idCountry + _words + idTown + _language, string.Empty));
        }

        public void SetOpenWords(int idCountry, int idTown, List<int> opens = null)
        {
            // Written with CommonUtil.ListToString, while GetOpenWords reads it back by splitting
            // on ';' and parsing ints.
            PlayerPrefs.SetString(idCountry + _words + idTown + _language, CommonUtil.ListToString(opens));
        }

        public List<int> GetHint(int idCountry, int idTown)
        {
            // Per-town list under the _hint base key. It stays apart from the global coin count
            // because country, town and language are added to the key.
            return StringToList(PlayerPrefs.GetString(idCountry + _hint + idTown + _language, string.Empty));
        }

        public void SetHint(int idCountry, int idTown, List<int> hints = null)
        {
            PlayerPrefs.SetString(idCountry + _hint + idTown + _language, CommonUtil.ListToString(hints));
        }

        /// <summary>
        /// Parses a ';'-separated string of ints, for example '7;2;5' becomes [2, 5, 7], or [7, 2,
        /// 5] when sort is false. Null or empty gives an empty list. A piece that is not an
        /// integer, including the empty piece in '1;;2', makes int.Parse throw FormatException to
        /// the caller.
        /// </summary>
        public static List<int> StringToList(string value, bool sort = true)
        {
            var list = new List<int>();

            if (!string.IsNullOrEmpty(value))
            {
                list.AddRange(value.Split(';').Select(int.Parse));
            }

            if (sort)
            {
                list.Sort();
            }

            return list;
        }

        public void SetPizza(int idCountry, int idTown, string pizza)
        {
            PlayerPrefs.SetString(idCountry + _pizza + idTown + _language, pizza);
        }

        public string GetPizza(int idCountry, int idTown)
        {
            return PlayerPrefs.GetString(idCountry + _pizza + idTown + _language, string.Empty);
        }

        public int ShareCurrentStep
        {
            get { return PlayerPrefs.GetInt(_shareCurrentStep, 0); }
            set { PlayerPrefs.SetInt(_shareCurrentStep, value); }
        }

        public DateTime CurrentDateTimeStarPromo
        {
            get
            {
                try
                {
                    // A missing key reads as an empty string, which fails to parse, and the bare
                    // catch handles that and any other parse failure.
                    var dateTime = DateTime.Parse(PlayerPrefs.GetString(_promo), CultureInfo.InvariantCulture);

                    return dateTime;
                }
                catch
                {
                    // The fallback start is now minus PromoController.HoursNotActivityPromo, for
                    // example 24 hours back when that value is 24. It is saved, so later reads
                    // return the same instant.
                    var dateTime = DateTime.Now.Subtract(
                        TimeSpan.FromHours(
                            UnitySingleton<PromoController>.Instance.HoursNotActivityPromo));

                    CurrentDateTimeStarPromo = dateTime;

                    return dateTime;
                }
            }
            // Saved in the invariant culture's general format, which keeps whole seconds only, so
            // a read-back loses any fraction of a second.
            set { PlayerPrefs.SetString(_promo, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool PurchaseMadeAction
        {
            get { return PlayerPrefs.GetInt(_purchaseMade, 0) == 1; }
            set { PlayerPrefs.SetInt(_purchaseMade, (value ? 1 : 0)); }
        }

        public float PriceMax
        {
            // -1 when no price has been stored.
            get { return PlayerPrefs.GetFloat(_priceMax, -1); }
            set { PlayerPrefs.SetFloat(_priceMax, value); }
        }

        public int CountNotBuyPromo
        {
            get { return PlayerPrefs.GetInt(_countNotBuyPromo, 0); }
            set { PlayerPrefs.SetInt(_countNotBuyPromo, value); }
        }

        public bool PromoActivity
        {
            get { return PlayerPrefs.GetInt(_promoActivity, 0) == 1; }
            set { PlayerPrefs.SetInt(_promoActivity, (value ? 1 : 0)); }
        }

        /// <summary>
        /// Splits a stored ';'-separated value into strings without parsing them, and a missing or
        /// empty value gives an empty list. GetExtraWords and CacheIds read through here.
        /// </summary>
        private List<string> GetPlayerPrefs(string key)
        {
            var list = new List<string>();
            var prefs = PlayerPrefs.GetString(key, string.Empty);

            if (!string.IsNullOrEmpty(prefs))
            {
                list.AddRange(prefs.Split(';'));
            }

            return list;
        }

        public void SetCurrentLevelFriend(string idFriend, string level)
        {
            // Per-language key ending in the friend id, and the level is kept as a plain string.
            PlayerPrefs.SetString(_currentLevelFriend + _language + idFriend, level);
        }

        public string GetCurrentLevelFriend(string idFriend)
        {
            // Defaults to the string '0:0' when nothing is stored for that friend.
            return PlayerPrefs.GetString(_currentLevelFriend + _language + idFriend, "0:0");
        }

        public int CurrentPositionEnergy
        {
            get { return PlayerPrefs.GetInt(_energy, 0); }
            set { PlayerPrefs.SetInt(_energy, value); }
        }

        public void SetExtraWords(string key, List<int> extraWords)
        {
            PlayerPrefs.SetString(_extraWords + _language + key, CommonUtil.ListToString(extraWords));
        }

        /// <summary>
        /// Unlike StringToList, this keeps the stored order. A non-integer piece makes int.Parse
        /// throw to the caller.
        /// </summary>
        public List<int> GetExtraWords(string key)
        {
            var list = new List<int>();

            var values = GetPlayerPrefs(_extraWords + _language + key);
            list.AddRange(values.Select(int.Parse));

            return list;
        }

        public bool ShowMapOnClickStart
        {
            get { return PlayerPrefs.GetInt(_showMapOnClickStart + _language, 0) == 1; }
            set { PlayerPrefs.SetInt(_showMapOnClickStart + _language, (value ? 1 : 0)); }
        }

        /// <summary>
        /// Writes the flag for an explicitly named language, which must match a Language name for
        /// ShowMapOnClickStart to see it.
        /// </summary>
        public void SetShowMapOnClickStart(string language, bool start)
        {
            PlayerPrefs.SetInt(_showMapOnClickStart + language, (start ? 1 : 0));
        }

        public int AdwardsLastId
        {
            // -1 when nothing is stored for the current language.
            get { return PlayerPrefs.GetInt(_adwardsLastId + _language, -1); }
            set { PlayerPrefs.SetInt(_adwardsLastId + _language, value); }
        }

        public bool BeggarDialogShow
        {
            get { return PlayerPrefs.GetInt(_beggarDialogShow, 1) == 1; }
            set { PlayerPrefs.SetInt(_beggarDialogShow, (value ? 1 : 0)); }
        }

        public DateTime BeggarDateTime
        {
            get
            {
                // With nothing saved, the current time is formatted and parsed back, so the first
                // read returns now, to the whole second.
                return DateTime.Parse(
                    PlayerPrefs.GetString(_beggarDateTime, DateTime.Now.ToString(CultureInfo.InvariantCulture)),
                    CultureInfo.InvariantCulture);
            }
            set { PlayerPrefs.SetString(_beggarDateTime, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int DailyBonusCurrentDay
        {
            get { return PlayerPrefs.GetInt(_dailyBonus, 0); }
            set { PlayerPrefs.SetInt(_dailyBonus, value); }
        }

        public DateTime DailyBonusDateTime
        {
            // There is no default here. With nothing saved, the empty string makes DateTime.Parse
            // throw FormatException, so this must be set before it is read.
            get { return DateTime.Parse(PlayerPrefs.GetString(_dailyBonusDateTime), CultureInfo.InvariantCulture); }
            set { PlayerPrefs.SetString(_dailyBonusDateTime, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int AllCountBonusComplete
        {
            get { return PlayerPrefs.GetInt(_allCountBonusComplete, 0); }
            set { PlayerPrefs.SetInt(_allCountBonusComplete, value); }
        }

        public bool MusicActivity
        {
            get { return PlayerPrefs.GetInt(_musicAcitivy, 1) == 1; }
            set { PlayerPrefs.SetInt(_musicAcitivy, (value ? 1 : 0)); }
        }

        public bool SoundActivity
        {
            get { return PlayerPrefs.GetInt(_soundAcitivy, 1) == 1; }
            set { PlayerPrefs.SetInt(_soundAcitivy, (value ? 1 : 0)); }
        }

        public List<int> NoteBookList
        {
            // GetString without a default returns an empty string for a missing key, which
            // StringToList turns into an empty list.
            get { return StringToList(PlayerPrefs.GetString(_notebooklist + _language)); }

            set { PlayerPrefs.SetString(_notebooklist + _language, CommonUtil.ListToString(value)); }
        }

        public bool IsAuthorized
        {
            // SessionCode returns its own key text when nothing is stored, so any other stored
            // value counts as authorized. AuthRequest and CreateProfileRequest store that value.
            get { return !SessionCode.Equals(_sessionCode); }
        }

        public string SessionCode
        {
            // The key text doubles as the 'no session' default that IsAuthorized tests for.
            get { return PlayerPrefs.GetString(_sessionCode, _sessionCode); }
            set { PlayerPrefs.SetString(_sessionCode, value); }
        }

        public bool JoinVkGamesActivity
        {
            get { return PlayerPrefs.GetInt(_joinVkGameActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_joinVkGameActivity, (value ? 1 : 0)); }
        }

        public bool JoinVkGroupApplicationActivity
        {
            get { return PlayerPrefs.GetInt(_joinVkGroupApplicationActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_joinVkGroupApplicationActivity, (value ? 1 : 0)); }
        }

        public List<string> CacheIds
        {
            get { return GetPlayerPrefs(_cacheIds); }
            set { PlayerPrefs.SetString(_cacheIds, CommonUtil.ListToString(value)); }
        }

        public bool GiveMoneyAddFriends
        {
            get { return PlayerPrefs.GetInt(_giveMoneyAddFriends, 1) == 1; }
            set { PlayerPrefs.SetInt(_giveMoneyAddFriends, (value ? 1 : 0)); }
        }

        public int CountSecondsGame
        {
            get { return PlayerPrefs.GetInt(_playingLevelTime, 0); }
            set { PlayerPrefs.SetInt(_playingLevelTime, value); }
        }

        public string Spices(int idCountry, int idTown)
        {
            // This key uses a different order from the other per-town keys: country, language,
            // town, then the key text, for example '2Fr5_spices'.
            return PlayerPrefs.GetString(idCountry + _language.ToString() + idTown + _spices, string.Empty);
        }

        public void SetSpices(int idCountry, int idTown, string value = "")
        {
            PlayerPrefs.SetString(idCountry + _language.ToString() + idTown + _spices, value);
        }

        public bool TutorialPlayChef
        {
            get { return PlayerPrefs.GetInt(_tutorialPlayChef, 1) == 1; }
            set { PlayerPrefs.SetInt(_tutorialPlayChef, (value ? 1 : 0)); }
        }

        public bool AddMoneyInSocial
        {
            get { return PlayerPrefs.GetInt(_addMoneyInSocial, 0) == 1; }
            set { PlayerPrefs.SetInt(_addMoneyInSocial, (value ? 1 : 0)); }
        }

        public bool InSocial
        {
            get { return PlayerPrefs.GetInt(_inSocial, 0) == 1; }
            set { PlayerPrefs.SetInt(_inSocial, (value ? 1 : 0)); }
        }

        public DateTime VideoTime
        {
            // The default is new DateTime(), midnight on 1 January of year 1, so with nothing
            // saved the read returns the earliest time DateTime allows.
            get { return DateTime.Parse(PlayerPrefs.GetString(_videoTime, new DateTime().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
            set { PlayerPrefs.SetString(_videoTime, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }
}
