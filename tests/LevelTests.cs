/*
 * Each test starts the game in a process of its own through HostRun, types swipes, clicks and
 * waits, and checks the text printed for each screen it asks for. Screens splits the printout at
 * every "[screen]" marker and drops chunks with a loading title. The tests cover unknown, short
 * and extra words, hints, shuffling and skipping. Hint counts are checked against a new player's
 * 200: a hint costs 50, a skip 150, a level's tip adds 10 and a full notebook page adds 25.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Playing a level: the first level is Rome 1/3, ART RAT TAR STAR on the letters A R T S.</summary>
    public class LevelTests
    {
        /// <summary>The game's screens in the order asked, from 1; 0 holds what came before them.</summary>
        private static string[] Screens(string output) => output.Split("[screen]").Where(s => !s.Contains("TitleText: \"Loading")).ToArray();

        [Fact]
        public void PlayingTheWordsFillsTheTableCooksThePizzaAndStartsTheNextLevel()
        {
            using var host = new HostRun();
            // The five screens come before any word, after SAT twice and ART, after all four
            // words, after Continue, and after the final-level dialog; they are screens[1] to [5].
            var output = host.Run("screen", "swipe SAT", "swipe SAT", "swipe ART", "screen", "swipe RAT", "swipe TAR", "swipe STAR", "wait 2", "screen",
                "click ContinueSkipButton", "wait 5", "screen", "click FatherButton", "wait 5", "screen");
            var screens = Screens(output);
            // The table shows one underscore group per hidden word, with lengths 3, 3, 3 and 4 for
            // ART, RAT, TAR and STAR.
            Assert.Contains("Table: ___ ___ ___ ____", screens[1]);
            // No sauce layer shows before a word is found, and the first found word, ART, adds one
            // (screens[2]).
            Assert.DoesNotContain("<Sauces_", screens[1]);
            Assert.Contains("BoardText: \"SAT? We don't know that word.\"", screens[2]);
            Assert.Contains("Table: ART ___ ___ ____", screens[2]);
            Assert.Contains("<Sauces_", screens[2]);
            Assert.Contains("Table: ART RAT TAR STAR", screens[3]);
            // The last word, STAR, brings the herb topping and the Continue button.
            Assert.Contains("<FragrantHerb_", screens[3]);
            Assert.Contains("[ContinueSkipButton]", screens[3]);
            // A cooked sauce sprite must follow IncreaseVideoText with no '[' between them.
            Assert.Matches("IncreaseVideoText[^\\[]*<Sauces_\\w+_cooked>", screens[4]);
            Assert.Contains("CurrentLevelSuccesText: \"1/3\"", screens[4]);
            Assert.Contains("GratuityText: \"10\"", screens[4]);
            Assert.Contains("NameTownText: \"Rome\n2/3\"", screens[5]);
            // 210 is the new player's 200 hints plus this level's tip of 10.
            Assert.Contains("HintsText: \"210\"", screens[5]);
            Assert.DoesNotContain("[error]", output);
        }

        [Fact]
        public void ATooShortWordFailsSilentlyThenTheBoardTellsTheLength()
        {
            using var host = new HostRun();
            var screens = Screens(host.Run("swipe AR", "screen", "swipe AR", "screen"));
            // A first too-short swipe leaves no board text. The same swipe again prints the
            // minimum length, and no word opens.
            Assert.DoesNotContain("BoardText", screens[1]);
            Assert.Contains("BoardText: \"A word has more than 2 letters.\"", screens[2]);
            Assert.Contains("Table: ___ ___ ___ ____", screens[2]);
        }

        [Fact]
        public void ExtraWordsGoToTheNotebookAndAFullPageGivesHints()
        {
            using var host = new HostRun();
            // Five extra words fill the notebook page of five: ARTS, RATS and TSAR on the first
            // level, and TENS and NETS (letters of TEN, NET, SENT, NEST) on the second.
            // OnClickNotebook opens the page and TakeButton collects it.
            var screens = Screens(host.Run("swipe ARTS", "screen", "swipe ARTS", "screen", "swipe RATS", "swipe TSAR", "swipe ART", "swipe RAT", "swipe TAR", "swipe STAR",
                "wait 2", "click ContinueSkipButton", "wait 5", "click FatherButton", "wait 5", "swipe TENS", "swipe NETS", "wait 2", "click OnClickNotebook", "wait 2", "screen",
                "click TakeButton", "wait 5", "screen"));
            Assert.Contains("BoardText: \"Extra word!\"", screens[1]);
            Assert.Contains("Spice(Clone) <", screens[1]);
            Assert.Contains("Text: \"1/5\"", screens[1]);
            Assert.Contains("BoardText: \"ARTS is already found.\"", screens[2]);
            // A repeated extra word does not raise the page count above 1/5.
            Assert.Contains("Text: \"1/5\"", screens[2]);
            foreach (var word in new[] {"ARTS", "RATS", "TSAR", "TENS", "NETS"})
                Assert.Contains("Text: \"" + word + "\"", screens[3]);
            Assert.Contains("CountText: \"5/5\"", screens[3]);
            Assert.Contains("HintsText: \"210\"", screens[3]);
            // Taking the full page adds 25 to the 210 and empties the counter to 0/5.
            Assert.Contains("HintsText: \"235\"", screens[4]);
            Assert.Contains("Text: \"0/5\"", screens[4]);
        }

        [Fact]
        public void AHintSpendsHintsAndOpensOneLetterAndWithTooFewTheStoreOpens()
        {
            using var host = new HostRun();
            // Each hint opens the first letter of the next hidden word and costs 50: 200 becomes
            // 150, then 0 after four. The fifth finds too few hints, opens the store and opens no
            // letter.
            var screens = Screens(host.Run("click HintOnClick", "screen", "click HintOnClick", "click HintOnClick", "click HintOnClick", "screen", "click HintOnClick", "screen"));
            Assert.Contains("Table: A__ ___ ___ ____", screens[1]);
            Assert.Contains("HintsText: \"150\"", screens[1]);
            Assert.Contains("Table: A__ R__ T__ S___", screens[2]);
            Assert.Contains("HintsText: \"0\"", screens[2]);
            Assert.Contains("Table: A__ R__ T__ S___", screens[3]);
            Assert.Contains("[BuyButtons0]", screens[3]);
        }

        [Fact]
        public void AHintWithNoLetterLeftToOpenCostsNothing()
        {
            using var host = new HostRun();
            Directory.CreateDirectory(host.Data);
            // Saved prefs are written before the start, so the player begins with 1000 hints.
            File.WriteAllText(Path.Combine(host.Data, "PlayerPrefs.json"), "{\"_hint\":\"i:1000\"}");
            // Five hints open all of TAR and S, T of STAR; finding STAR leaves TAR to swipe and nothing to open.
            var screens = Screens(host.Run("swipe ART", "swipe RAT", "click HintOnClick", "click HintOnClick", "click HintOnClick", "click HintOnClick",
                "click HintOnClick", "swipe STAR", "click HintOnClick", "screen"));
            // Five paid hints at 50 each: 1000 - 250 = 750. The sixth, with nothing left to open,
            // costs nothing, and the hint button shows as disabled.
            Assert.Contains("HintsText: \"750\"", screens[1]);
            Assert.Contains("[HintOnClick (disabled)]", screens[1]);
        }

        [Fact]
        public void ShuffleMovesTheLettersToOtherPlaces()
        {
            using var host = new HostRun();
            // The regex collects the letter ring printed as Platter from each of the four screens.
            var rings = Regex.Matches(host.Run("screen", "click MixOnClick", "wait 1", "screen", "click MixOnClick", "wait 1", "screen", "click MixOnClick", "wait 1", "screen"),
                "Platter: (\\w+)").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(4, rings.Count);
            // Each ring sorts to ARST, so shuffling only moves the letters.
            Assert.All(rings, ring => Assert.Equal("ARST", string.Concat(ring.OrderBy(c => c))));
            // Only one of the three shuffled rings has to differ from the first, so a shuffle that
            // happens to keep the order does not fail the test.
            Assert.Contains(rings.Skip(1), ring => ring != rings[0]);
        }

        [Fact]
        public void SkipOpensEveryLetterAndTheWholePizza()
        {
            using var host = new HostRun();
            // Skip opens the confirm dialog and SkipOnClick confirms it. ART is found first, so
            // the skip also has to open the words that are still hidden.
            var screens = Screens(host.Run("swipe ART", "click Skip", "screen", "click SkipOnClick", "wait 5", "screen"));
            Assert.Contains("BodyText: \"Skip this level? All its words will open.\"", screens[1]);
            Assert.Contains("PriceText: \"150\"", screens[1]);
            Assert.Contains("Table: ART RAT TAR STAR", screens[2]);
            Assert.Contains("<FragrantHerb_", screens[2]);
            Assert.Contains("[ContinueSkipButton]", screens[2]);
            // The skip price of 150 is taken from 200, which leaves 50.
            Assert.Contains("HintsText: \"50\"", screens[2]);
        }

        [Fact]
        public void SkipWithTooFewHintsOpensTheStoreAndOpensNothing()
        {
            using var host = new HostRun();
            // Three hints spend 150 of the 200 and leave 50, which is below the skip price of 150.
            var output = host.Run("click HintOnClick", "click HintOnClick", "click HintOnClick", "click Skip", "click SkipOnClick", "wait 3", "screen",
                "click OnClickClose", "wait 1", "screen");
            var screens = Screens(output);
            Assert.Contains("[BuyButtons0]", screens[1]);
            // Only the three hinted letters are open; the failed skip opened nothing.
            Assert.Contains("Table: A__ R__ T__ ____", screens[1]);
            Assert.DoesNotContain("[ContinueSkipButton]", screens[1]);
            // The store opened from the skip dialog is on top: its close closes it, and the skip dialog stays.
            Assert.DoesNotContain("[BuyButtons0]", screens[2]);
            Assert.Contains("BodyText: \"Skip this level? All its words will open.\"", screens[2]);
            // Only the output after the "store_open" log is searched: from then on no banner ad is
            // shown.
            Assert.DoesNotContain("[ads] show banner", output.Substring(output.IndexOf("store_open")));
        }
    }
}
