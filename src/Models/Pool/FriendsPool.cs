/*
 * Supplies BasePool's hooks for FriendView items. They are parented under the pool container
 * without changing local placement, shown or hidden through their GameObject, and cleared when
 * pushed back.
 */
using MainApplication.Views.Progress;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class FriendsPool : BasePool<FriendView>
    {
        public FriendsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                parent,
                                                                                                defaultCount)
        {
        }

        public override void SetParrent(FriendView item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(FriendView item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(FriendView item)
        {
            item.Clear();
        }
    }
}
