using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>Starts the program as a player does (host/, one process a start) and types commands into it.</summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "pizza-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>The program's further arguments (see host/Program.cs): other players, another run's server.</summary>
        public string Options = "";

        /// <summary>One start of the program with these commands; returns all that it printed.</summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(Host.Game).Assembly.Location}\" \"{Data}\" {Options}")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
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
