using Fillwords.Models;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using MainApplication.Views.Progress;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// A friend who plays, with the global level reached and the avatar view on the progress map.
    /// </summary>
    public class Friend
    {
        private readonly Sprite _photo;

        public string Id { get; private set; }
        public int CurrentLevel { get; private set; }
        public FriendView FriendView { get; private set; }

        public Friend(string id, Sprite photo, bool isBot)
        {
            Id = id;
            _photo = photo;
        }

        public Friend(PlayerInfo info, Sprite photo) : this(info.id, photo, false)
        {
            CurrentLevel = info.score;
        }

        public void SetFriendView(FriendView friendView)
        {
            FriendView = friendView;
            friendView.SetPhoto(_photo);
            friendView.SetActionClear(view => UnitySingleton<PoolController>.Instance.FriendsPool.Push(view));
        }

        /// <summary>
        /// Gives the view back to the friends pool.
        /// </summary>
        public void Deleted()
        {
            FriendView.ReturnPool();
        }
    }
}
