/*
 * The game's model classes are exercised directly in the test process. Tests cover town and level
 * progress in Countries, level words, stored id lists, JSON parsing, saved game state, localized
 * texts, pizza topping recipes, and promo and sale steps. The constructor points persistent data
 * at a new temp folder, clears PlayerPrefs, sets English and reloads the countries, so every test
 * starts as a new player. The tests take the first country to have two towns, the first with three
 * levels and the second with two. The promo tests share one PromoController and Store, and
 * PromoAfterExpiry backdates the running promo past its hours before reading PromoActivity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Data;
using MainApplication.Models.Singletons;
using MainApplication.Utils;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on, in-process. Singletons and PlayerPrefs are process-wide, so every in-process
    /// test lives in this one class (xunit runs a class's tests one after another) and starts from empty prefs.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// These fields only cache the process-wide singletons, so their state is reset by the
        /// constructor's DeleteAll and Load, not by a new test instance.
        /// </summary>
        private readonly Prefs _prefs = Singleton<Prefs>.Instance;
        private readonly Countries _countries = Singleton<Countries>.Instance;

        public RuleTests()
        {
            // Each test gets a new folder, so files saved by other tests or runs are not seen.
            UnityEngine.Runtime.PersistentDataPath = Path.Combine(Path.GetTempPath(), "pizza-rules-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.DeleteAll();
            // English is set before Load, because progress and words are kept per language (see
            // ProgressIsKeptPerLanguage).
            _prefs.CurrentLanguage = Prefs.Language.En;
            _countries.Load();
        }

        /// <summary>
        /// Finds a town by its index in CountriesGame and in that country's Towns.
        /// </summary>
        private Town Town(int country, int town) => _countries.CountriesGame[country].Towns[town];

        [Fact]
        public void AWonLevelMovesOnWithinTheTownAndRaisesTheGlobalLevel()
        {
            // One win moves Rome's local level from 0 to 1 and the global level from 0 to 1.
            _countries.NextLevel();
            Assert.Same(Town(0, 0), _countries.CurrentTown);
            Assert.Equal(1, Town(0, 0).LocalCurrentLevel);
            Assert.Equal(1, _prefs.CurrentLevel);
        }

        [Fact]
        public void AfterATownsLastLevelTheNextTownIsCurrentAndTheFirstGameEnds()
        {
            // Three wins finish Rome's three levels. Rome stops being a first game and its local
            // level returns to 0. The second town becomes active, the second country's first town
            // does not, and the global level is 3.
            for (var i = 0; i < 3; i++) _countries.NextLevel();
            Assert.Same(Town(0, 1), _countries.CurrentTown);
            Assert.False(Town(0, 0).FirstGame);
            Assert.Equal(0, Town(0, 0).LocalCurrentLevel);
            Assert.True(Town(0, 1).ActivityTown);
            Assert.False(Town(1, 0).ActivityTown);
            Assert.Equal(3, _prefs.CurrentLevel);
        }

        [Fact]
        public void AfterACountrysLastTownTheNextCountryIsCurrent()
        {
            // Five wins cover 3 + 2 levels. The second town is the first country's last, so the
            // current town moves to the second country's first town.
            for (var i = 0; i < 5; i++) _countries.NextLevel();
            Assert.True(Town(0, 1).CurrentCountry.LastTown(Town(0, 1)));
            Assert.False(Town(0, 0).CurrentCountry.LastTown(Town(0, 0)));
            Assert.Same(Town(1, 0), _countries.CurrentTown);
            Assert.Equal(5, _prefs.CurrentLevel);
        }

        [Fact]
        public void AReplayedTownKeepsTheGlobalLevelAndEndsAtTheFurthestTown()
        {
            for (var i = 0; i < 3; i++) _countries.NextLevel();
            // Going back to the already won Rome makes it current again.
            _countries.CurrentPositionTown(Town(0, 0));
            _countries.NextLevel();
            Assert.Equal(1, Town(0, 0).LocalCurrentLevel);
            // The replayed win raises Rome's local level but leaves the global level at 3.
            Assert.Equal(3, _prefs.CurrentLevel);
            _countries.NextLevel();
            _countries.NextLevel();
            // Two more wins end the replay, and the current town returns to Town(0, 1).
            Assert.Same(Town(0, 1), _countries.CurrentTown);
        }

        [Fact]
        public void TheLastTownOfAllStaysCurrentOnceAllArePlayed()
        {
            // Every town is marked as played (first game false), and UpdateLevels(true) then
            // recomputes the position from prefs.
            foreach (var country in _countries.CountriesGame)
                foreach (var town in country.Towns)
                    _prefs.SetTownLevelFirstGame(country.Id, town.Id, false);
            _countries.UpdateLevels(true);
            var last = _countries.CountriesGame.Last().Towns.Last();
            Assert.Same(last, _countries.CurrentTown);
            _countries.NextLevel();
            _countries.NextLevel();
            // Further wins do not move the current town past the last one.
            Assert.Same(last, _countries.CurrentTown);
        }

        [Fact]
        public void ProgressIsKeptPerLanguage()
        {
            for (var i = 0; i < 3; i++) _countries.NextLevel();
            _prefs.CurrentLanguage = Prefs.Language.De;
            // With German selected, the English progress is not seen: play is back at the first
            // town with global level 0.
            _countries.UpdateLevels(true);
            Assert.Same(Town(0, 0), _countries.CurrentTown);
            Assert.Equal(0, _prefs.CurrentLevel);
            _prefs.CurrentLanguage = Prefs.Language.En;
            _countries.UpdateLevels(true);
            // Switching back to English restores the English progress at Town(0, 1).
            Assert.Same(Town(0, 1), _countries.CurrentTown);
        }

        [Fact]
        public void PreviousNextIsTheFlightFromTheAwardedCountryToTheNext()
        {
            // With fresh prefs there is no flight.
            Assert.Empty(_countries.PreviousNext());
            _prefs.AdwardsLastId = 0;
            // Awarded country 0 gives its last town and the next country's first town as the two
            // ends of the flight.
            Assert.Equal(new[] { Town(0, 1), Town(1, 0) }, _countries.PreviousNext());
            _prefs.AdwardsLastId = _countries.CountriesGame.Count - 1;
            // The last country has no next one, so the flight is empty.
            Assert.Empty(_countries.PreviousNext());
        }

        [Fact]
        public void LevelsGiveTheirWordsInTheCurrentLanguageAndNothingPastTheEnd()
        {
            var cache = Singleton<CacheLevel>.Instance;
            var words = Singleton<GameWords>.Instance;
            // GetLevels(country, town, level) gives a level's word ids, and GetWords maps them to
            // text.
            Assert.Equal(new[] { "ART", "RAT", "TAR", "STAR" }, words.GetWords(cache.GetLevels(0, 0, 0)));
            Assert.Equal(new[] { "PAN", "NAP", "SPAN", "SNAP" }, words.GetWords(cache.GetLevels(0, 1, 0)));
            // Level 3 (past Rome's three), town 2 (past the two towns) and a country index equal
            // to the count each give an empty list, not an exception.
            Assert.Empty(cache.GetLevels(0, 0, 3));
            Assert.Empty(cache.GetLevels(0, 2, 0));
            Assert.Empty(cache.GetLevels(_countries.CountriesGame.Count, 0, 0));
            _prefs.CurrentLanguage = Prefs.Language.De;
            // Changing only the language changes the words of the same level.
            Assert.Equal(new[] { "TON", "NEST", "NOTE", "OSTEN" }, words.GetWords(cache.GetLevels(0, 0, 0)));
        }

        [Fact]
        public void WordsHaveIdsAndShareTheFewestLetters()
        {
            var words = Singleton<GameWords>.Instance;
            words.LoadWords();
            // An unknown word gives -1.
            Assert.Equal(-1, words.IndexWord("ZZZ"));
            Assert.Equal("STAR", words.GetWords(new List<int> { words.IndexWord("STAR") })[0]);
            // CommonLetters gives the fewest letters that spell each word. STAR covers ART with A
            // R S T, and TOOT needs two O and two T, so the sorted result is AOORSTT.
            Assert.Equal("AOORSTT", string.Concat(words.CommonLetters(new List<string> { "ART", "STAR", "TOOT" }).OrderBy(c => c)));
            Assert.Empty(words.CommonLetters(new List<string>()));
        }

        [Fact]
        public void IdListsAreStoredAsTextAndReadBackSorted()
        {
            // Ids are joined with ';' in their given order.
            Assert.Equal("5;2;9", CommonUtil.ListToString(new List<int> { 5, 2, 9 }));
            // StringToList sorts by default; passing false keeps the stored order.
            Assert.Equal(new[] { 2, 5, 9 }, Prefs.StringToList("5;2;9"));
            Assert.Equal(new[] { 5, 2 }, Prefs.StringToList("5;2", false));
            // A null list and an empty list both give "", and null text gives an empty list.
            Assert.Equal("", CommonUtil.ListToString<int>(null));
            Assert.Equal("", CommonUtil.ListToString(new List<int>()));
            Assert.Empty(Prefs.StringToList(null));
            // Open words are stored per country and town and read back sorted. SetOpenWords with
            // no list clears them.
            _prefs.SetOpenWords(0, 1, new List<int> { 3, 1 });
            Assert.Equal(new[] { 1, 3 }, _prefs.GetOpenWords(0, 1));
            _prefs.SetOpenWords(0, 1);
            Assert.Empty(_prefs.GetOpenWords(0, 1));
        }

        [Fact]
        public void JsonParsesNestedValuesAndMissingKeysChain()
        {
            var json = JSON.Parse("{ \"a\": {\"b\": [1, \"x\\\"y\\u0041\\n\", true]}, \"n\": -2.5, \"e\": [] }");
            Assert.Equal(1, json["a"]["b"][0].AsInt);
            Assert.Equal("x\"yA\n", json["a"]["b"][1].Value);
            Assert.Equal("true", json["a"]["b"][2].Value);
            // Booleans and numbers read back as their text through Value.
            Assert.Equal("-2.5", json["n"].Value);
            Assert.Equal(0, json["e"].Count);
            // A missing key, and a key under a missing key, read as 0 or empty rather than
            // failing, so lookups can chain. Index 7 past the array's end also reads as empty.
            Assert.Equal(0, json["missing"]["code"].AsInt);
            Assert.Equal("", json["a"]["b"][7].Value);
            Assert.Equal(0, json["missing"].AsArray.Count);
        }

        [Fact]
        public void GameStateReadsBackItsOwnText()
        {
            var state = new GameState("level=12;hints=-3;");
            Assert.Equal(12, state.Get("level", 0));
            // A missing name gives the default passed to Get.
            Assert.Equal(7, state.Get("coins", 7));
            // Writing the parameters and parsing them again gives the same parameters.
            Assert.Equal(state.Parameters, new GameState(state.GetParametersString()).Parameters);
            Assert.Equal("", new GameState("").GetParametersString());
        }

        [Fact]
        public void TextsFollowTheLanguageAndAMissingKeyGivesTheKey()
        {
            var localized = Singleton<Localized>.Instance;
            localized.UpdateLocalized();
            Assert.Equal("Rome", localized.GetLanguageText("rome"));
            // A key with no text gives the key itself.
            Assert.Equal("no_such_key", localized.GetLanguageText("no_such_key"));
            _prefs.CurrentLanguage = Prefs.Language.De;
            localized.UpdateLocalized();
            // The German text is returned after UpdateLocalized runs again.
            Assert.Equal("Rom", localized.GetLanguageText("rome"));
        }

        [Fact]
        public void EveryToppingOpensByTheLevelsLastWord()
        {
            // The component is added to the shared promo object and destroyed at the end, so it
            // does not carry over into other tests.
            var components = Promo.gameObject.AddComponent<MainApplication.Models.PizzaCooking.ComponentsPizza>();
            // The four percents sum to 1 (0.3 + 0.3 + 0.2 + 0.2), and every layer and cap list
            // starts empty.
            var formula = components.FormulaPizza = new MainApplication.Models.PizzaCooking.FormulaPizza
            {
                MaxCountElementType = 3, MinCountElementType = 1, PercentFlesh = 0.3f, PercentProduce = 0.3f, PercentCheese = 0.2f, PercentFragrant = 0.2f,
                FleshesElementsLayer = new(), ProducesElementsLayer = new(), CheesesElementsLayer = new(), FragrantHerbsElementsLayer = new(),
                MaxFleshes = new(), MaxProduces = new(), MaxCheese = new(), MaxFragrantHerb = new(),
            };
            // Playing opens word ids up to the word count: base 0, sauce 1, then the toppings' groups.
            formula.NumberInitialization(new System.Random(1), 4, 100);
            // With 4 words, the highest word id any description uses is exactly 4.
            Assert.Equal(4, formula.Descriptions.Max(d => d.IdWord));

            // Fewer toppings than words: each topping opens with a word of its own, not all with the first.
            formula.MaxCountElementType = 1;
            formula.PercentFlesh = formula.PercentProduce = formula.PercentCheese = formula.PercentFragrant = 0.01f;
            formula.NumberInitialization(new System.Random(1), 20, 100);
            // With one element per type and tiny percents, each of the four types gets one
            // topping. After base and sauce, those toppings open with words 2, 3, 4 and 5 in turn.
            Assert.Equal(new[] {2, 3, 4, 5}, formula.Descriptions.Skip(2).Select(d => d.IdWord));

            // More herbs asked for than there are herb types at one each: every type once, and the pizza is made.
            formula.PercentFragrant = 1;
            // The 5-second Wait turns a call that does not return into a failed assert rather than
            // a stuck run.
            Assert.True(System.Threading.Tasks.Task.Run(() => formula.NumberInitialization(new System.Random(1), 20, 100)).Wait(5000));
            // Five herb descriptions, one per herb type.
            Assert.Equal(5, formula.Descriptions.Count(d => d.ComponentType == MainApplication.Models.PizzaCooking.ComponentsPizza.Components.FragrantHerb));
            UnityEngine.Object.DestroyImmediate(components);
        }

        /// <summary>
        /// These are created once for the class and shared by the promo tests. Their state is read
        /// from prefs, which the constructor clears.
        /// </summary>
        private static readonly PromoController Promo = new GameObject("rules").AddComponent<PromoController>();
        private static readonly MainApplication.Models.Store Store = Promo.gameObject.AddComponent<MainApplication.Models.Store>();

        /// <summary>Lets the running promo run out, with ads off unless asked.</summary>
        private bool PromoAfterExpiry(bool ads = false)
        {
            _prefs.ActivityAds = ads;
            _prefs.PromoActivity = true;
            // Setting the start one hour earlier than HoursActivityPromo ago puts the promo past
            // its end when PromoActivity is read on the next line.
            _prefs.CurrentDateTimeStarPromo = DateTime.Now.AddHours(-Promo.HoursActivityPromo - 1);
            return Promo.PromoActivity;
        }

        [Fact]
        public void APromoStartsAtOnceForANewPlayerAndEndsOnTheFirstPurchase()
        {
            // In fresh prefs the promo is already running for a new player.
            Assert.True(Promo.PromoActivity);
            Promo.FirstBuySucces();
            Assert.False(Promo.PromoActivity);
        }

        [Fact]
        public void AnExpiredPromoWithAdsOnLeavesTheSaleStep()
        {
            _prefs.PurchaseMadeAction = true;
            _prefs.PriceMax = 9.99f;
            // A purchase and a dearest price of 9.99 would count, but with ads on the sale step
            // stays at 0.
            Assert.False(PromoAfterExpiry(true));
            Assert.Equal(0, _prefs.ShareCurrentStep);
        }

        [Fact]
        public void ASaleBoughtMovesTheNextSaleAboveTheDearestPurchase()
        {
            _prefs.PurchaseMadeAction = true;
            _prefs.PriceMax = Store.ShareBuys[0].Price;
            Assert.False(PromoAfterExpiry());
            // A dearest purchase equal to the first sale's price moves the step from 0 to 1.
            Assert.Equal(1, _prefs.ShareCurrentStep);
            _prefs.PriceMax = 100;
            PromoAfterExpiry();
            // A dearest price of 100 moves the step to the last one, ShareBuys.Count - 1.
            Assert.Equal(Store.ShareBuys.Count - 1, _prefs.ShareCurrentStep);
        }

        [Fact]
        public void PromosWithoutAPurchaseStepTheSaleDown()
        {
            _prefs.ShareCurrentStep = 1;
            PromoAfterExpiry();
            // The first expired promo without a purchase leaves step 1 in place.
            Assert.Equal(1, _prefs.ShareCurrentStep);
            PromoAfterExpiry();
            Assert.Equal(0, _prefs.ShareCurrentStep);
            // The second lowers the step to 0 and resets CountNotBuyPromo to 0.
            Assert.Equal(0, _prefs.CountNotBuyPromo);
            PromoAfterExpiry();
            PromoAfterExpiry();
            // Two more promos without a purchase keep the step at 0, its floor.
            Assert.Equal(0, _prefs.ShareCurrentStep);
        }
    }
}
