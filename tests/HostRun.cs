using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>Starts the program as a player does (host/, one process a start) and types commands into it.</summary>
    public sealed class HostRun : IDisposable
    {
        /// <summary>Swipes a level's words, continues, and starts the next level from the final-level dialog.</summary>
        public static string[] Win(params string[] words) => words.Select(w => "swipe " + w)
            .Concat(new[] {"wait 3", "click ContinueSkipButton", "wait 5", "click FatherButton", "wait 6"}).ToArray();

        /// <summary>The first town's three levels, and the second town's two, in English.</summary>
        public static readonly string[] Rome = Win("ART", "RAT", "TAR", "STAR").Concat(Win("TEN", "NET", "SENT", "NEST"))
            .Concat(Win("CAT", "ACT", "COAT", "TACO")).ToArray();

        public static readonly string[] Venice = Win("PAN", "NAP", "SPAN", "SNAP").Concat(Win("DOG", "GOD", "GOLD")).ToArray();

        public readonly string Data = Path.Combine(Path.GetTempPath(), "pizza-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>The program's further arguments (see host/Program.cs): other players, another run's server.</summary>
        public string Options = "";

        /// <summary>The device's language (the process's locale), which picks the game's language and sign-in platform.</summary>
        public string Locale = "en_US.UTF-8";

        /// <summary>One start of the program with these commands; returns all that it printed.</summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(Host.Game).Assembly.Location}\" \"{Data}\" {Options}")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.Environment["LC_ALL"] = Locale;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.WriteLine(string.Join("\n", commands));
            process.StandardInput.WriteLine("quit");
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }

        public void Dispose()
        {
            if (Directory.Exists(Data))
                Directory.Delete(Data, true);
        }
    }
}
