/*
 * Supplies BasePool's hooks for InviteFriend views. Parenting uses the item's
 * InviteFriendRectTransform with local values kept, and returned items are hidden and reset with
 * their own Clear before reuse.
 */
using MainApplication.Views;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class InvitesFriendsPool : BasePool<InviteFriend>
    {
        public InvitesFriendsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                     parent,
                                                                                                     defaultCount)
        {
        }

        public override void SetParrent(InviteFriend item)
        {
            item.InviteFriendRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(InviteFriend item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(InviteFriend item)
        {
            item.Clear();
        }
    }
}
