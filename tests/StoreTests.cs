using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using AppodealAds.Unity.Api;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>Settings and language, the store, the daily bonus, the rate-us and promo dialogs and the ads.</summary>
    public class StoreTests
    {
        /// <summary>Changes one stored value in the PlayerPrefs file that an earlier start left, as a later start will read it.</summary>
        private static void Prefs(HostRun host, string key, string value)
        {
            var file = Path.Combine(host.Data, "PlayerPrefs.json");
            var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            prefs[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        private static string Stored(HostRun host, string key) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(host.Data, "PlayerPrefs.json"))).RootElement.GetProperty(key).GetString();

        /// <summary>Hours from now to a stored date.</summary>
        private static double HoursTo(HostRun host, string key) =>
            (DateTime.Parse(Stored(host, key).Substring(2), CultureInfo.InvariantCulture) - DateTime.Now).TotalHours;

        private static int Count(string text, string part) => text.Split(part).Length - 1;

        [Fact]
        public void SettingsStoreTheTogglesAndANewLanguageReloadsTextsLevelsAndItsOwnProgress()
        {
            using var host = new HostRun();
            var first = host.Run(Level("ARTS", "ART", "RAT", "TAR", "STAR").Concat(new[] {"click BackOnClick", "click BackButton", "click SettingOnClick",
                "click MusicOnClick", "click SoundOnClick", "click LanguageOnClick", "click Language0", "wait 2", "screen"}).ToArray());
            Assert.Contains("MusicImage <OffSprite>", first);
            Assert.Contains("SoundImage <OffSprite>", first);
            Assert.Contains("TitleText: \"Einstellungen\"", first);
            Assert.Contains("LanguageText: \"Deutsch\"", first);
            // German has its own progress, levels and notebook; back in English, Rome's second level and the extra word are waiting.
            var second = host.Run("screen", "click OnClickNotebook", "wait 2", "screen", "click OnClickClose", "click BackOnClick", "click BackButton", "click SettingOnClick", "screen",
                "click LanguageOnClick", "click OnClickClose", "screen", "click LanguageOnClick", "click Language0", "wait 2", "click OnClickClose", "click OnClickPlay", "wait 2", "screen",
                "click OnClickNotebook", "wait 2", "screen");
            var screens = second.Split("[screen]");
            Assert.Contains("NameTownText: \"Rom\n1/3\"", second);
            Assert.Contains("Table: ___ ____ ____ _____", second); // TON NEST NOTE OSTEN
            Assert.Contains("MusicImage <OffSprite>", second);
            Assert.Contains("NameTownText: \"Rome\n2/3\"", second);
            Assert.Contains("CountText: \"0/5\"", screens[^5]);
            Assert.DoesNotContain("Text: \"ARTS\"", screens[^5]);
            Assert.Contains("Text: \"ARTS\"", screens[^1]);
            // The language dialog's close closes it, not the settings beneath.
            Assert.Contains("[MusicOnClick]", screens[^3]);
            Assert.DoesNotContain("[Language0]", screens[^3]);
            Assert.DoesNotContain("[error]", first + second);
        }

        private static IEnumerable<string> Level(params string[] words) => HostRun.Win(words);

        [Fact]
        public void StoreListsPacksABuyEndsUnpaidAndTheVideoOfferedOnCloseGrantsHints()
        {
            using var host = new HostRun();
            var output = host.Run("click StoreOnClick", "wait 1", "screen", "click BuyButtons0", "click OnClickClose", "wait 1",
                "click ShowVideo", "wait 1", "screen");
            Assert.Contains("HintsText: \"5000\"", output);
            Assert.Contains("[StarterButton]", output);
            Assert.Contains("RemarkText: \"23:59:5", output);
            Assert.Contains("[billing] purchase hints_1: unpaid", output);
            Assert.Contains("BodyText: \"You get 25 coins for the video.\"", output);
            Assert.Contains("HintsText: \"225\"", output);
            Assert.DoesNotContain("[error]", output);
        }

        [Fact]
        public void StoreOpensFromTheMenuAndFromAHintWithTooFewHints()
        {
            using var host = new HostRun();
            var output = host.Run(Enumerable.Repeat("click HintOnClick", 5).Concat(new[] {"wait 1", "click OnClickClose", "wait 1", "click OnClickClose",
                "wait 1", "click BackOnClick", "click BackButton", "click StoreOnClick"}).ToArray());
            Assert.Contains("click_hint_without_hints", output);
            Assert.Equal(2, Count(output, "[firebase] event store_open"));
        }

        private static readonly string[] Rome = HostRun.Rome;

        private static readonly string[] Venice = HostRun.Venice;

        [Fact]
        public void AnInterstitialFollowsALevelOnceMoreThanStartLevelShowInterstitialAreWonAndNotAgainWithinCountMinutesNotInterstitial()
        {
            using var host = new HostRun();
            Assert.DoesNotContain("[ads] show interstitial", host.Run(Rome));
            // The next start goes straight into Venice; its first level is the fourth won.
            var venice = host.Run(Venice);
            Assert.Matches(@"\[ads\] show interstitial\n[^\n]*complete_level level=3[\s\S]*\[ads\] hide banner[\s\S]*\[ads\] show banner", venice);
            Assert.Equal(1, Count(venice, "[ads] show interstitial"));
        }

        [Fact]
        public void TheRateUsDialogComesAtLevelStartBeggarAndThePromoNamesTheTownJustFinished()
        {
            using var later = new HostRun();
            var output = later.Run(Rome.Concat(new[] {"click venice", "wait 3", "screen", "click LaterOnClick"}).Concat(Venice)
                .Concat(new[] {"wait 5", "click TakeAwayButton", "wait 10", "click OnClickPlay", "wait 15", "click paris", "wait 3"})
                .Concat(Level("EAR", "ERA", "ARE", "HEAR", "HARE")).Concat(Level("TOP", "POT", "STOP", "SPOT", "POST"))
                .Concat(new[] {"wait 5", "click lyon", "wait 3", "screen"}).ToArray());
            Assert.Contains("[RateOnClick]", output);
            Assert.Contains("TitleText: \"Paris is done!\"", output);
            Assert.Equal("i:1", Stored(later, "_beggarDialogShow"));
            Assert.InRange(HoursTo(later, "_beggarDateTime"), 23, 24);
            using var rate = new HostRun();
            output = rate.Run(Rome.Concat(new[] {"click venice", "wait 3", "click RateOnClick"}).ToArray());
            Assert.Contains("[application] open URL https://play.google.com/store/apps/details?id=com.example.game", output);
            Assert.Equal("i:0", Stored(rate, "_beggarDialogShow"));
        }

        [Fact]
        public void AfterTheStoredDateTheDailyBonusGrantsTheDaysHintsAndMovesTheDateADayAhead()
        {
            using var host = new HostRun();
            Assert.DoesNotContain("daily_bonus_complete", host.Run());
            Prefs(host, "_dailyBonusDateTime", "s:01/01/2020 00:00:00");
            Prefs(host, "_dayliBonus", "i:1");
            var output = host.Run("screen", "click TakeButton", "wait 3", "screen");
            Assert.Contains("TitleText: \"Daily bonus: day 2\"", output);
            Assert.Contains("BonusText: \"+15\"", output);
            Assert.Contains("HintsText: \"215\"", output);
            Assert.InRange(HoursTo(host, "_dailyBonusDateTime"), 23, 24);
            Assert.DoesNotContain("daily_bonus_complete", host.Run());
        }
    }

    [CollectionDefinition("In-process game", DisableParallelization = true)]
    public class InProcessGame
    {
    }

    /// <summary>
    /// The stand-ins' test switches (a paid purchase, a video closed before its end), what the sounds do and what the
    /// screen does not show can only be reached inside the game's process: these tests build the game in the test's own
    /// process. The engine's and the game's singletons are static, so they run alone (their collection is not parallel),
    /// one after another, each from a reset engine.
    /// </summary>
    [Collection("In-process game")]
    public class InProcessGameTests
    {
        /// <summary>Builds the game as the start does, with the server's stand-in as the proxy; all that is printed goes to log.</summary>
        private static Host.Game Start(StringBuilder log, out GameServer.Server server)
        {
            Runtime.Log = line => { lock (log) log.AppendLine(line); }; // The server stand-in logs from its own thread.
            Runtime.PersistentDataPath = Path.Combine(Path.GetTempPath(), "pizza-test-" + Guid.NewGuid().ToString("N"));
            // Other in-process tests of this assembly may have left objects and texts of another language behind.
            Runtime.Reset();
            Singleton<MainApplication.Models.Localized>.Instance.UpdateLocalized();
            server = GameServer.Server.Start();
            server.UseAsProxy();
            return new Host.Game();
        }

        [Fact]
        public void APaidPurchaseAddsHintsAndTurnsAdsOffAnUnfinishedVideoGrantsNothingAndTheTogglesSilenceTheGame()
        {
            var log = new StringBuilder();
            var game = Start(log, out var server);

            Appodeal.TestCloseBeforeEnd = true;
            Assert.True(game.Click("StoreOnClick"));
            game.Click("OnClickClose");
            game.Wait(1);
            Assert.True(game.Click("ShowVideo"));
            game.Wait(1);
            Assert.Contains("[ads] show rewarded video", log.ToString());
            Assert.DoesNotContain("for the video", Host.Game.Screen());
            Assert.Contains("HintsText: \"200\"", Host.Game.Screen());

            game.Click("StoreOnClick");
            IAPButton.IAPButtonStoreManager.Instance.TestCompletePurchase("hints_1");
            game.Wait(1);
            Assert.Contains("BodyText: \"You get 200 coins.\"", Host.Game.Screen());
            Assert.Contains("HintsText: \"400\"", Host.Game.Screen());
            var paid = log.Length;
            Assert.True(game.Click("Okey"));
            game.Wait(1);
            Assert.False(MainApplication.Models.Prefs.Instance.ActivityAds);
            Assert.DoesNotContain("[ads] show banner", log.ToString(paid, log.Length - paid));

            var sounds = UnitySingleton<SoundsController>.Instance;
            Assert.True(sounds.MusicGame.isPlaying);
            Runtime.Verbose = true;
            game.Click("BackOnClick");
            game.Click("BackButton");
            // With ads off the menu shows the lamp, and the store offers the sale instead of the starter.
            game.Wait(3);
            Assert.True(game.Click("Lamp"), Host.Game.Screen());
            Assert.Contains("BodyText: \"A gift for turning off the ads. Thank you!\"", Host.Game.Screen());
            game.Click("OnClickClose");
            // The purchase ended the promo; the next one comes after a promo's time and a pause.
            MainApplication.Models.Prefs.Instance.CurrentDateTimeStarPromo = DateTime.Now.AddHours(-49);
            game.Wait(2);
            game.Click("StoreOnClick");
            Assert.Contains("[SaleBuyButtons0]", Host.Game.Screen());
            Assert.DoesNotContain("[StarterButton]", Host.Game.Screen());
            game.Click("OnClickClose");
            game.Click("SettingOnClick");
            game.Click("MusicOnClick");
            game.Click("SoundOnClick");
            var silent = log.Length;
            game.Click("OnClickClose");
            game.Click("StoreOnClick");
            Assert.False(sounds.MusicKitchen.isPlaying || sounds.MusicGame.isPlaying);
            Assert.DoesNotContain("[audio]", log.ToString(silent, log.Length - silent));
            Assert.Empty(Runtime.Errors);
            server.Stop();
            Directory.Delete(Runtime.PersistentDataPath, true);
        }

        [Fact]
        public void WhatPlayingLeavesBehindIsCleared()
        {
            var log = new StringBuilder();
            var game = Start(log, out var server);

            // A found word's tiles swiped again while the first tile still flies, then the level is left: both flights end.
            var tiles = UnitySingleton<PoolController>.Instance.BoxLettersPool;
            var cell = tiles.Pop();
            cell.SetBoxLetter(tiles.Pop());
            cell.SetBoxLetter(tiles.Pop());
            tiles.Push(cell);
            game.Wait(2);
            Assert.DoesNotContain("[dotween] error", log.ToString());

            // Two shares of a pizza leave no copy on the share background.
            var background = UnitySingleton<MainApplication.Views.Game.PizzaCooking.PizzaShare>.Instance.BackgroundImageRectTransform;
            var children = background.childCount;
            foreach (var line in new[] {"swipe ART", "swipe RAT", "swipe TAR", "swipe STAR", "wait 3", "click ContinueSkipButton", "wait 5",
                         "click PhotoButton", "wait 1", "click PhotoButton", "wait 1", "click FatherButton", "wait 6"})
                game.Command(line);
            Assert.Equal(children, background.childCount);

            // The flight to the next town (a short one) leaves no engine sound looping after landing.
            foreach (var line in HostRun.Rome.Skip(9).Append("wait 20"))
                game.Command(line);
            Assert.Contains("[venice]", Host.Game.Screen());
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(true), a => a.isPlaying && a.clip.name == "SfxAirPlaneFly");

            // The invite dialog closed while its first page still appears, then opened again: each friend once.
            foreach (var (name, i) in new[] {"Ida", "Jon", "Kim", "Lee", "Max"}.Select((n, i) => (n, i)))
                Facebook.Unity.FacebookStandIn.AddFriend("10002" + i, name, false);
            game.Command("click LoginIn");
            game.Command("wait 2");
            game.Command("click OnClickClose");
            UnityEngine.Object.FindObjectsOfType<MainApplication.Views.Progress.InviteFriends>(false).First(i => i.gameObject.activeInHierarchy).InviteOnClick();
            UnityEngine.Object.FindObjectsOfType<MainApplication.Views.Dialogs.InviteFriendsDialog>(true).Single().OnClickClose();
            game.Wait(2);
            game.Command("click ReturnCurrentButton");
            game.Wait(2);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(Host.Game.Screen(), "NameText: \"Max\""));

            // A picture that fails to download is neither cached nor kept, so a later request tries again.
            UnitySingleton<CacheController>.Instance.LoadIconUrl("100029", "ftp://pictures.example/100029.png", null);
            game.Wait(1);
            Assert.DoesNotContain("100029", MainApplication.Models.Prefs.Instance.CacheIds);
            Assert.Empty(Runtime.Errors);
            server.Stop();
            Directory.Delete(Runtime.PersistentDataPath, true);
        }
    }
}
