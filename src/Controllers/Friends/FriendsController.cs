/*
 * Builds the player's friends who use the app, with their scores and icons, and caches friends who
 * can be invited. LoadFriends gets friend ids from the social platform once and sends them in a
 * score request. For each returned player it loads an icon, then creates a friend model with a
 * pooled view and hands it to the countries view. ClearFriends resets that state, and LoadFriends
 * calls it when the user is logged out. Initialized must run first, because the other methods use
 * the services it looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fillwords.Models;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Server;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using MainApplication.Views.Progress;
using Sirenix.OdinInspector;
using UnityEngine;
using Analytics = MainApplication.Models.Analytics;

namespace MainApplication.Controllers.Friends
{
    public class Bots : MonoBehaviour
    {
        public string[] IdsBots;
        
        public Sprite[] PhotoBots;

        public List<int> Steps;

        /// <summary>
        /// Pairs IdsBots and PhotoBots by index, so PhotoBots needs at least as many entries as
        /// IdsBots or building the list throws; if either array is null the list is empty.
        /// </summary>
        public List<Models.Friend> BotsFriends()
        {
            var bots = new List<Models.Friend>();

            if (IdsBots != null && PhotoBots != null)
            {
                bots.AddRange(IdsBots.Select((id, i) => 
                    new Models.Friend(id, PhotoBots[i], true)));
            }
            
            return bots;
        }
    }
    
    public class FriendsController : UnitySingleton<FriendsController>, IInitialized
    {
        #region VARIABLES

        [Required]
        [SceneObjectsOnly]
        public Bots Bots;
        
        [Required]
        [SceneObjectsOnly]
        public CountriesView CountriesView;
        
        [Required]
        [SceneObjectsOnly]
        public PoolController PoolController;

        private Prefs _prefs;
        private BaseSocialPlatform _baseSocialPlatform;
        private CacheController _cacheController;
        private ServerRequestManager _serverRequestManager;
        
        private readonly List<Models.Friend> _friends = new List<Models.Friend>();
        private readonly List<SocialUserInfo> _friendsToInvite = new List<SocialUserInfo>();

        #endregion

        #region PRIVATE FUNCTIONS

        public void Initialized()
        {
            _cacheController = UnitySingleton<CacheController>.Instance;
            _prefs = Singleton<Prefs>.Instance;
            _baseSocialPlatform = Models.Singletons.Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom();
            _serverRequestManager = UnitySingleton<ServerRequestManager>.Instance;
        }
        
        /// <summary>
        /// Ids from the last successful score request; null means none are loaded, so the next
        /// LoadFriends asks the platform again. It is set only when scores arrive, so if the
        /// platform returns no ids it stays null and every call queries again.
        /// </summary>
        private List<string> _friendsIds;

        /// <summary>
        /// Each friend's Deleted runs before the list is emptied.
        /// </summary>
        public void ClearFriends()
        {
            if (_friends.Count > 0)
            {
                foreach (var friend in _friends)
                {
                    friend.Deleted();
                }
                
                _friends.Clear();
            }

            _friendsIds = null;
        }

        public void LoadFriends()
        {
                if (_baseSocialPlatform.IsLoggedIn)
                {
                    if (_friendsIds == null)
                    {
                        _baseSocialPlatform.GetFriendsUsingApp(friendsIds =>
                        {
                            Debug.Log("FriendsIds = " + friendsIds.Count);
                            Singleton<Analytics>.Instance.SetFriendsUsingApp(friendsIds.Count);
                            if (friendsIds.Count > 0)
                            {
                                    LoadingScoresFriends(friendsIds);
                            }
                        });
                    }
                    else
                    {
                        if (_friendsIds.Count > 0)
                        {
                            LoadingScoresFriends(_friendsIds);
                        }
                    }
                }
                else
                {
                    ClearFriends();
                }
        }

        /// <summary>
        /// The error callback is empty, so a failed request leaves the current friends and ids
        /// unchanged.
        /// </summary>
        private void LoadingScoresFriends(List<string> friendsIds)
        {
            _serverRequestManager.SendRequest(new ScoreListRequest(_baseSocialPlatform.SocialPlatform,
                    friendsIds, list =>
                {
                    // Clearing happens only when the response arrives, so the old friends remain
                    // while the request is pending.
                    ClearFriends();
                    _friendsIds = friendsIds;

                    foreach (var playerInfo in list)
                    {
                        // Right after ClearFriends the list is empty, so this lookup only finds
                        // entries added by icon callbacks that already ran within this loop.
                        var friend = _friends.Find(f => f.Id.Equals(playerInfo.id));

                        if (friend == null)
                        {
                            _cacheController.LoadIconFriends(_baseSocialPlatform, playerInfo.id, sprite =>
                                    {
                                        // An icon that comes after a logout, or after the friend was
                                        // added again by a later load, adds nothing.
                                        if (_friendsIds == null || _friends.Exists(f => f.Id.Equals(playerInfo.id)))
                                            return;
                                        var modelFriend = new Models.Friend(playerInfo, sprite);
                                        modelFriend.SetFriendView(PoolController.FriendsPool.Pop());
                                        _friends.Add(modelFriend);
                                        CountriesView.UpdateFriends(modelFriend);
                                    });
                        }
                    }
                }, () =>
                {
                }));
        }
        
        /// <summary>
        /// If the cache has entries, finish gets the live cache list at once and is then set to
        /// null, so the new batch does not call it again. Example: with 10 cached, finish gets
        /// those 10, then up to 5 more are requested from offset 10. Nothing is fetched once 30 are
        /// cached, and finish is never called when logged out.
        /// </summary>
        public void LoadFriendsForInvite(Action<List<SocialUserInfo>> finish)
        {
                    if (_baseSocialPlatform.IsLoggedIn)
                    {
                        if(_friendsToInvite.Count > 0 && finish != null)
                        {
                            finish.Invoke(_friendsToInvite);
                            finish = null;
                        }
                        
                        if (_friendsToInvite.Count < 30)
                        {
                            _baseSocialPlatform.GetFriendsToInvite(5, _friendsToInvite.Count, infos =>
                            {
                                if (infos.Count > 0)
                                {
                                    if(finish != null)
                                    {
                                        finish.Invoke(infos);
                                    }

                                    // Only the first new entry is checked against the cache; if it
                                    // is absent, the whole batch is appended.
                                    var socialUserInfo = _friendsToInvite.Find(s => s.Id.Equals(infos[0].Id));

                                    if (socialUserInfo == null)
                                    {
                                        _friendsToInvite.AddRange(infos);
                                    }
                                }
                            });
                        }
                    }
        }

        #endregion
    }
}
