using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Facebook.Unity;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using UnityEngine;
using VK;

namespace Host
{
    /// <summary>
    /// The start: plays the host's part for the game's scripts. Starts the game server's stand-in on the
    /// loopback address and points the game's requests at it through the process's HTTP proxy setting,
    /// keeps PlayerPrefs and the avatar cache in the folder given as the first argument (default ./data),
    /// then reads one command a line from standard input. Further arguments: an http:// address uses the server's
    /// stand-in that another run (another device) started there instead; "friend:ID:NAME" makes a friend to invite on
    /// the sign-in stand-in of the device's platform (VK on a Russian device, Facebook otherwise), "friend:ID:NAME:LEVEL"
    /// one who plays and has reached that level.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Runtime.PersistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            var address = args.Skip(1).FirstOrDefault(a => a.StartsWith("http://"));
            var server = address == null ? GameServer.Server.Start() : null;
            HttpClient.DefaultProxy = new WebProxy(address ?? server.Address.ToString());
            if (server != null)
                Runtime.Log("[server] " + server.Address);
            var platform = Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().SocialPlatform;
            foreach (var friend in args.Skip(1).Select(a => a.Split(':')).Where(a => a[0] == "friend"))
            {
                if (platform == SocialPlatform.Vk)
                    VKSdk.Friends.Add((friend[1], friend[2], friend.Length > 3));
                else
                    FacebookStandIn.AddFriend(friend[1], friend[2], friend.Length > 3);
                if (friend.Length > 3)
                    server?.AddPlayer(platform.StringValue(), friend[1], Singleton<Prefs>.Instance.LanguageApplication.ToString(), int.Parse(friend[3]));
            }
            var game = new Game();
            string line;
            while ((line = Console.ReadLine()) != null && game.Command(line))
            {
            }
            server?.Stop();
        }
    }
}
