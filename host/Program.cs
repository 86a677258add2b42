using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: plays the host's part for the game's scripts. Starts the game server's stand-in on the
    /// loopback address and points the game's requests at it through the process's HTTP proxy setting,
    /// keeps PlayerPrefs and the avatar cache in the folder given as the first argument (default ./data),
    /// then reads one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Runtime.PersistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            var server = GameServer.Server.Start();
            server.UseAsProxy();
            var game = new Game();
            string line;
            while ((line = Console.ReadLine()) != null && game.Command(line))
            {
            }
            server.Stop();
        }
    }
}
