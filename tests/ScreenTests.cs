/*
 * Drives the game through HostRun command scripts of clicks, swipes, waits, key presses and
 * "screen" dumps, then reads the printed output by splitting it at each "[screen]" marker. Each
 * piece after a marker holds that dump plus the log lines of the commands that run before the next
 * dump, so an event asserted in screens[^k] comes from the steps after that dump. A second Run on
 * the same host starts the game again on the data the earlier run left, which is how resuming is
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Leaving and resuming, the progress screen, the map, the award, the main menu and the back key.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// Turns a level's words into commands through HostRun.Win; a call with just one word would
        /// bind to the string overload below instead.
        /// </summary>
        private static string[] Level(params string[] words) => HostRun.Win(words);

        private static readonly string[] Rome = HostRun.Rome;

        /// <summary>
        /// Two steps are put before HostRun.Venice because here Venice is entered from the progress
        /// screen that Rome's end leaves, in the same Run.
        /// </summary>
        private static readonly string[] Venice = new[] {"click venice", "wait 3"}.Concat(HostRun.Venice).ToArray();

        /// <summary>The letters, pizza parts and spices of a screen.</summary>
        private static string Level(string screen) =>
            string.Join("\n", screen.Split('\n').Where(l => l.Contains("Image <") || l.Contains("Spice") || l.Contains("Table:")).Select(l => l.Trim()).OrderBy(l => l));

        [Fact]
        public void LeavingTheLevelOrTheAppBringsItBack()
        {
            using var host = new HostRun();
            // Three dumps give four pieces, so [^3] to [^1] are the dumps in order, each cut by
            // the Level filter to sorted letter, pizza, spice and table lines.
            var first = host.Run("swipe ART", "swipe ARTS", "wait 3", "screen", "click BackOnClick", "click rome", "wait 3", "screen",
                "click HintOnClick", "wait 2", "screen").Split("[screen]").Select(Level).ToArray();
            // Guards the next equality, which two empty filtered screens would also pass.
            Assert.Contains("Spice", first[^3]);
            Assert.Equal(first[^3], first[^2]);
            // ART and the hinted letter in the cells.
            Assert.Contains("Table: ART R__", first[^1]);
            // A fresh Run with only a dump restarts on the saved data and must show the same
            // hinted level.
            Assert.Equal(first[^1], Level(host.Run("screen").Split("[screen]").Last()));
        }

        [Fact]
        public void AResumedLevelWithHintsInAFoundWordStillOffersTheSkip()
        {
            using var host = new HostRun();
            host.Run("click HintOnClick", "click HintOnClick", "click HintOnClick", "click HintOnClick", "swipe STAR", "wait 2");
            var resumed = host.Run("screen", "click Skip", "screen").Split("[screen]");
            Assert.Contains("Table: A__ R__ T__ STAR", resumed[^2]);
            Assert.Contains("[SkipOnClick]", resumed[^1]);
        }

        [Fact]
        public void ProgressShowsTheTownsAndStartsAnOpenOne()
        {
            using var host = new HostRun();
            var output = host.Run("click BackOnClick", "screen", "click venice", "click rome", "wait 3", "screen", "click BackOnClick", "click BackButton", "screen");
            Assert.Contains("Title: \"France\"", output);
            Assert.DoesNotContain("TitleGraysScale: \"Italy\"", output);
            Assert.Contains("[rome]", output);
            // The expected text includes the dump's indentation, so it also fixes how deep the
            // button sits in the printed tree.
            Assert.Contains("[venice (disabled)]\n                  GrayscaleCanvasGroup <Closed>", output);
            Assert.Contains("[host] no active button venice", output);
            Assert.Contains("NameTownText: \"Rome\n1/3\"", output);
            Assert.Contains("[OnClickPlay]", output.Split("[screen]").Last());
        }

        [Fact]
        public void FinishingATownFliesToTheNextAndOpensIt()
        {
            using var host = new HostRun();
            // Rome[..^2] plays all but Rome's last two commands, so the extra dump catches the
            // last level's end dialog before those steps.
            var output = host.Run(Rome[..^2].Append("screen").Concat(Rome[^2..]).Append("screen").ToArray());
            // The last level's dialog shows its own copy of the pizza beside the game's, none left from the earlier levels.
            Assert.Equal(2, Regex.Matches(output.Split("[screen]")[^2], "<Sauces_\\w+_cooked>").Count);
            var map = output.IndexOf("event map_screen", StringComparison.Ordinal);
            // map > 0 also fails when the event is missing (IndexOf gives -1); the pack screen
            // event must come later.
            Assert.True(map > 0 && output.IndexOf("event select_pack_screen", map, StringComparison.Ordinal) > map);
            Assert.Contains("CountLetterText: \"3/3\"\n                  [rome]\n                  StateRectTransform <Done>", output);
            Assert.Contains("[venice]", output.Split("[screen]").Last());
        }

        [Fact]
        public void ReplayingTheLastTownOfAllFliesBackIntoItsLevel()
        {
            using var host = new HostRun();
            // Every town played once and every award taken: the last town of all stays current.
            Directory.CreateDirectory(host.Data);
            // Thirty keys, two per country index 0 to 14: for example i = 5 gives
            // "2_countryFirstGame1En"; each value starts with a type prefix such as "i:".
            File.WriteAllText(Path.Combine(host.Data, "PlayerPrefs.json"), "{\"_hint\":\"i:1000\",\"_adwardsLastIdEn\":\"i:14\","
                + string.Join(",", Enumerable.Range(0, 30).Select(i => $"\"{i / 2}_countryFirstGame{i % 2}En\":\"i:0\"")) + "}");
            var skip = new[] {"click Skip", "click SkipOnClick", "wait 5", "click ContinueSkipButton", "wait 5", "click FatherButton", "wait 6"};
            var output = host.Run(new[] {"click OnClickPlay", "wait 3", "click rio", "wait 3"}.Concat(skip).Concat(skip).Append("wait 3").Append("screen").ToArray());
            Assert.Contains("event map_screen", output);
            Assert.Contains("NameTownText: \"Rio de Janeiro\n1/2\"", output.Split("[screen]").Last());
        }

        [Fact]
        public void FinishingACountryGivesItsAwardForTheShelfThenPlayFliesOn()
        {
            using var host = new HostRun();
            // [^3] is the dump before taking the award plus the log of taking it, [^2] the dump
            // after Wine plus the log of Back and Play, [^1] the next country.
            var output = host.Run(Rome.Concat(Venice).Concat(new[] {"screen", "click TakeAwayButton", "wait 3", "click Wine", "screen",
                "key escape", "click OnClickPlay", "wait 8", "screen"}).ToArray());
            var screens = output.Split("[screen]");
            Assert.Contains("[achievements] progress achievement_italy 100", output);
            Assert.Contains("[TakeAwayButton]", screens[^3]);
            Assert.Contains("event main_menu_screen", screens[^3]);
            Assert.Contains("[Wine]", screens[^2]);
            Assert.Contains("BodyText: \"Italy: a souvenir for your kitchen shelf.\"", screens[^2]);
            // The pending flight to the next country, then its first town opens.
            Assert.Contains("event map_screen", screens[^2]);
            Assert.Contains("Stiker <Sticker>", screens[^1]);
            Assert.Contains("[paris]", screens[^1]);
        }

        [Fact]
        public void PlayGoesToProgressOrTheGame()
        {
            using var host = new HostRun();
            var toMenu = new[] {"click BackOnClick", "click BackButton"};
            var progress = host.Run(toMenu.Append("click OnClickPlay").Append("screen").ToArray());
            Assert.Contains("[rome]", progress.Split("[screen]").Last());
            // On the same data, a won level makes Play open the game at Rome's second level
            // instead of the progress screen.
            var game = host.Run(Level("ART", "RAT", "TAR", "STAR").Concat(toMenu).Append("click OnClickPlay").Append("screen").ToArray());
            Assert.Contains("NameTownText: \"Rome\n2/3\"", game.Split("[screen]").Last());
        }

        [Fact]
        public void BackKeyClosesTheTopDialogElseGoesBackAScreen()
        {
            using var host = new HostRun();
            // [^3] is the log before the first dump, where the two back keys lead from the level
            // to the pack screen and then to the main menu.
            var screens = host.Run("key escape", "key escape", "click SettingOnClick", "screen", "key escape", "screen").Split("[screen]");
            Assert.Contains("event select_pack_screen", screens[^3]);
            Assert.Contains("event main_menu_screen", screens[^3]);
            Assert.Contains("[MusicOnClick]", screens[^2]);
            Assert.DoesNotContain("[MusicOnClick]", screens[^1]);
            Assert.Contains("[OnClickPlay]", screens[^1]);
            // Only the first seven commands of a win are played before the back key; FatherButton
            // still shown means the key did not leave that screen.
            var blocked = host.Run(Level("ART", "RAT", "TAR", "STAR").Take(7).Append("key escape").Append("screen").ToArray());
            Assert.Contains("[FatherButton]", blocked.Split("[screen]").Last());
        }
    }
}
