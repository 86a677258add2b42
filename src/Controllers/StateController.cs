using System;
using System.Linq;
using MainApplication.Models;
using MainApplication.Models.Data;
using MainApplication.Models.Server;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using UnityEngine;

namespace MainApplication.Controllers
{
    /// <summary>
    /// The platform's achievements and leaderboard, and the progress kept on the game's server: saved
    /// after a level and brought back when a social account is bound.
    /// </summary>
    public class StateController : UnitySingleton<StateController>
    {
        public string LeaderboardId;

        /// <summary>
        /// The last state sent or received; it keeps the other languages' progress.
        /// </summary>
        private GameState _gameState = new GameState(string.Empty);

        public void SetReportProgress(string achievementId, float percent, Action<bool> callback)
        {
            Report(done => Social.ReportProgress(achievementId, percent, done), callback);
        }

        public void SetScore()
        {
            Report(done => Social.ReportScore(Singleton<Prefs>.Instance.CurrentLevel, LeaderboardId, done), null);
        }

        public void SaveDate()
        {
            WriteProgress();
            UnitySingleton<ServerRequestManager>.Instance.SendRequest(new SetDataRequest(_gameState, () => { }, () => { }));
        }

        /// <summary>
        /// After a social login: takes the profile linked to the account, or links this one, then
        /// brings back the progress saved there.
        /// </summary>
        public void Binding()
        {
            BaseSocialPlatform platform = Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom();
            ServerRequestManager server = UnitySingleton<ServerRequestManager>.Instance;
            server.SendRequest(new AuthRequest(platform.SocialPlatform, platform.Token, sessionCode =>
            {
                if (sessionCode == null)
                    server.SendRequest(new LinkRequest(platform.SocialPlatform, platform.Token, () => { }, () => { }));
                server.SendRequest(new DataRequest(ReadProgress, () => { }));
            }, () => { }));
        }

        /// <summary>
        /// Signs the local user in first when needed; callback gets false when that fails.
        /// </summary>
        private void Report(Action<Action<bool>> report, Action<bool> callback)
        {
            Action<bool> done = success => callback?.Invoke(success);

            if (Social.localUser.authenticated)
                report(done);
            else
                Social.localUser.Authenticate(success =>
                {
                    if (success)
                        report(done);
                    else
                        done(false);
                });
        }

        private void WriteProgress()
        {
            Prefs prefs = Singleton<Prefs>.Instance;
            string language = prefs.CurrentLanguage.ToString();
            _gameState.Parameters[language + "Level"] = prefs.CurrentLevel;
            _gameState.Parameters[language + "Adwards"] = prefs.AdwardsLastId;
            foreach (Town town in Singleton<Countries>.Instance.CountriesGame.SelectMany(c => c.Towns))
            {
                string key = language + town.CurrentCountry.Id + "_" + town.Id;
                _gameState.Parameters[key] = town.LocalCurrentLevel;
                _gameState.Parameters[key + "First"] = town.FirstGame ? 1 : 0;
            }
        }

        /// <summary>
        /// Takes the saved progress of the current language when it is further than this device's.
        /// </summary>
        private void ReadProgress(GameState gameState)
        {
            _gameState = gameState;
            Prefs prefs = Singleton<Prefs>.Instance;
            string language = prefs.CurrentLanguage.ToString();
            if (gameState.Get(language + "Level", 0) <= prefs.CurrentLevel)
                return;

            prefs.CurrentLevel = gameState.Get(language + "Level", 0);
            prefs.AdwardsLastId = gameState.Get(language + "Adwards", -1);
            foreach (Town town in Singleton<Countries>.Instance.CountriesGame.SelectMany(c => c.Towns))
            {
                string key = language + town.CurrentCountry.Id + "_" + town.Id;
                prefs.SetCurrentLevelTown(town.CurrentCountry.Id, town.Id, gameState.Get(key, 0));
                prefs.SetTownLevelFirstGame(town.CurrentCountry.Id, town.Id, gameState.Get(key + "First", 1) == 1);
            }

            UnitySingleton<MainController>.Instance.UpdateStateGame();
        }
    }
}
