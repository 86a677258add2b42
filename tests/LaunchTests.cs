/*
 * Starts the game once through HostRun and prints one screen, then checks that the launch
 * schedules reminder notifications, opens Rome's first of three levels and logs no error.
 */
using Xunit;

namespace Tests
{
    /// <summary>The launch, through the start and its typed commands.</summary>
    public class LaunchTests
    {
        [Fact]
        public void LaunchSchedulesRemindersAndOpensTheFirstLevel()
        {
            using var host = new HostRun();
            var output = host.Run("screen");
            Assert.Contains("[notifications] schedule 0 in 1.00:00:00", output);
            Assert.Contains("[notifications] schedule 3 in 31.00:00:00", output);
            Assert.Contains("NameTownText: \"Rome\n1/3\"", output);
            Assert.DoesNotContain("[error]", output);
        }
    }
}
