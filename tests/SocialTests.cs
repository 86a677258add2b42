/*
 * Plays scripted sessions through HostRun and checks the printed log and dumps for sign-in with
 * its one-time coin reward, friend photos and invites, progress saved on a game server, picture
 * sharing, and achievement and analytics reports. The host's Options string configures each
 * session, either as "friend:id:name[:n]" entries or as the address of a running
 * GameServer.Server. Separate Run calls on one host restart the game on the same data, while two
 * hosts that share one server act as two devices.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Social login and friends, the server sync, sharing the pizza, achievements and
    /// analytics. Friends are made by the host's start options (the sign-in and server stand-ins' own calls).
    /// </summary>
    public class SocialTests
    {
        private static string[] Win(params string[] words) => HostRun.Win(words);

        /// <summary>
        /// Rome's commands with a long wait appended, so the steps after it begin once Rome's last
        /// transitions have settled.
        /// </summary>
        private static readonly string[] Rome = HostRun.Rome.Append("wait 20").ToArray();

        [Fact]
        public void LoginRewardsOnceBindsTheAccountAndShowsPlayingFriendsOnTheirTowns()
        {
            // Only the two entries with a third field are asked for scores in the score_list
            // request below; Clara, who has no third field, is left out.
            using var host = new HostRun {Options = "friend:100002:Anna:1 friend:100003:Boris:5 friend:100004:Clara"};
            var output = host.Run("click BackOnClick", "click LoginIn", "wait 2", "screen");
            Assert.Contains("BodyText: \"You get 100 coins for joining in.\"", output);
            // The first token lookup returns an error, and a link POST with the same token follows
            // it.
            Assert.Contains("GET oauth/facebook/ token=100001 -> {\"error\":{\"code\":7}}", output);
            Assert.Matches(@"POST link/facebook/ scode=scode\d&token=100001 -> {""response"":1}", output);
            Assert.Contains("GET score_list/facebook/ ids=100002&ids=100003 ->", output);
            Assert.Matches(@"\[rome\]\s+Photo <>", output);
            Assert.Matches(@"\[paris \(disabled\)\]\s+GrayscaleCanvasGroup <Closed>\s+Photo <>", output);
            Assert.True(File.Exists(Path.Combine(host.Data, "LocaleCache", "100003.jpg")));

            // The next start: the row again (the stand-in forgets the login), without the reward.
            output = host.Run("click BackOnClick", "screen", "click LoginIn", "wait 2");
            Assert.Contains("BodyesTexts0: \"Play with your friends\"", output);
            Assert.DoesNotContain("joining in", output);
            Assert.DoesNotContain("[error]", output);
        }

        [Fact]
        public void TheInviteDialogPagesFriendsToInviteAndTheFirstInviteIsRewarded()
        {
            // Six friends with ids 100010 to 100015, one more than the invite list's page of five.
            using var host = new HostRun {Options = string.Join(" ", "Clara Dan Eve Fay Gus Hal".Split(' ').Select((n, i) => $"friend:10001{i}:{n}"))};
            var output = host.Run(Rome.Concat(new[] {"click LoginIn", "wait 2", "click OnClickClose", "click ReturnCurrentButton", "wait 2", "screen",
                "scroll ScrollRect", "screen", "click InviteButton", "click OnClickClose", "wait 2", "screen"}).ToArray());
            // [^3] holds the first page (up to Gus) and the second-page request logged by the
            // scroll; [^2] adds Hal and the request sent to Clara by the invite button; [^1] shows
            // the reward after closing.
            var screens = output.Split("[screen]");
            Assert.Contains("Text: \"Invite friends: +50 coins\"", screens[^3]);
            Assert.Contains("NameText: \"Gus\"", screens[^3]);
            Assert.DoesNotContain("NameText: \"Hal\"", screens[^3]);
            Assert.Contains("[facebook] API GET /me/invitable_friends?fields=id,name&limit=5&offset=5", screens[^3]);
            Assert.Contains("NameText: \"Hal\"", screens[^2]);
            Assert.Contains("[facebook] app request to 100010: Come and cook word pizzas with me!", screens[^2]);
            Assert.Contains("BodyText: \"You get 50 coins for inviting friends.\"", screens[^1]);
        }

        [Fact]
        public void ARussianDeviceLogsInWithVkShowsItsPlayingFriendAndRewardsTheInviteOnce()
        {
            // Anna, who has a third field, shows as a playing friend on Rome, and Ivan, who has
            // none, shows in the invite list.
            using var host = new HostRun {Locale = "ru_RU.UTF-8", Options = "friend:301:Anna:2 friend:401:Ivan"};
            var output = host.Run(Win("КОТ", "ТОК", "КТО").Concat(Win("СОН", "НОС", "ОСА")).Concat(Win("ПАР", "РАК", "ПАРК")).Concat(new[] {"wait 20",
                "click LoginIn", "wait 2", "screen", "click OnClickClose", "click ReturnCurrentButton", "wait 2", "screen", "click InviteButton", "click OnClickClose",
                "wait 2", "screen", "click ReturnCurrentButton"}).ToArray());
            var screens = output.Split("[screen]");
            Assert.Contains("BodyText: \"Ты получаешь 100 монет за вход.\"", output);
            Assert.Matches(@"POST link/vk/ scode=scode\d&token=200001 -> {""response"":1}", output);
            // There is no closing quote, so text after the name still matches.
            Assert.Contains("NameText: \"Ivan", screens[^2]);
            Assert.Contains("[vk] apps.sendRequest user_id=401&type=invite", screens[^2]);
            Assert.Single(Regex.Matches(output, "монет за приглашение"));
            Assert.Matches(@"\[rome\]\s+StateRectTransform <Done>\s+Photo <>", screens[^1]);
            Assert.DoesNotContain("[error]", output);
        }

        [Fact]
        public void WinsSaveTheScoreAndProgressOnTheServerAndBindingRestoresThemOnAnotherDevice()
        {
            var server = GameServer.Server.Start();
            // The phone and the tablet below keep separate data but use this one server, whose
            // Profiles the test reads directly.
            using var phone = new HostRun {Options = server.Address.ToString()};
            phone.Run(Win("ART", "RAT", "TAR", "STAR").Concat(new[] {"click BackOnClick", "click LoginIn", "wait 2"}).ToArray());
            var profile = Assert.Single(server.Profiles);
            Assert.Equal(1, profile.Scores["En"]);
            Assert.StartsWith("EnLevel=1;", profile.Data);
            Assert.Equal("facebook:100001", Assert.Single(profile.Links));

            using var tablet = new HostRun {Options = server.Address.ToString()};
            var output = tablet.Run("click BackOnClick", "screen", "click LoginIn", "wait 2", "click OnClickClose", "screen");
            // The tablet shows Rome at 0/3 before signing in and, later in the output, at 1/3 once
            // the account's progress comes back.
            Assert.Matches(@"Rome""\s+CountLetterText: ""0/3""(.|\n)*Rome""\s+CountLetterText: ""1/3""", output);
            server.Stop();
        }

        [Fact]
        public void SharingThePizzaSendsThePictureAndOnlyTheFirstShareRaisesTheBonus()
        {
            using var host = new HostRun();
            var output = host.Run("swipe ART", "swipe RAT", "swipe TAR", "swipe STAR", "wait 3", "click ContinueSkipButton", "wait 5",
                "screen", "click PhotoButton", "wait 3", "screen", "click PhotoButton", "wait 3", "screen", "click FatherButton", "wait 6", "screen");
            // One share line for each PhotoButton click, each with the same picture size and link.
            Assert.Equal(2, Regex.Matches(output, @"\[share\] pizza.png 1080x1920 ""https://play.google.com/store/apps/details\?id=com.example.game""\n").Count);
            // The shared picture leaves no pizza behind on the next level.
            Assert.DoesNotContain("_cooked", output.Split("[screen]").Last());
            Assert.Contains("[firebase] event double_final_dialog_share", output);
            // The gratuity reads 10 before sharing, 50 after the first share and still 50 after
            // the second.
            Assert.Equal(new[] {"10", "50", "50"}, Regex.Matches(output, @"GratuityText: ""(\d+)""").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void FinishingACountryAndHavingManyCoinsReportAchievementsAndPlayIsTracked()
        {
            using var host = new HostRun();
            Directory.CreateDirectory(host.Data);
            // Starts at 990 coins so that the rewards of the wins below reach the many-coins
            // achievement.
            File.WriteAllText(Path.Combine(host.Data, "PlayerPrefs.json"), "{\"_hint\":\"i:990\"}");
            // Five levels are won, three in Rome and two in Venice; LaterOnClick dismisses a
            // dialog that appears between the two Venice levels.
            var output = host.Run(Rome.Concat(new[] {"click venice", "wait 3"}).Concat(Win("PAN", "NAP", "SPAN", "SNAP"))
                .Append("click LaterOnClick").Concat(Win("DOG", "GOD", "GOLD")).ToArray());
            Assert.Contains("[achievements] progress ACHIEVEMENT_MANY_COINS_ID 100", output);
            Assert.Contains("[achievements] score leaderboard_levels 5", output);
            Assert.Contains("[achievements] progress achievement_italy 100", output);
            // The leaderboard score is 5 while a completion event carries level=4.
            Assert.Contains("[firebase] event complete_level level=4 locale=En", output);
            Assert.Contains("[gameanalytics] design complete_level:4:En:0", output);
        }
    }
}
