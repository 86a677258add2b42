/*
 * Pools Hint views for BasePool. Parenting goes through the item's HintRectTransform rather than
 * its transform, keeping local values, while activation and Clear work as in the other pools.
 */
using MainApplication.Views.Dialogs.Bonus;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class HintsPool : BasePool<Hint>
    {
        public HintsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                           parent,
                                                                                           defaultCount)
        {
        }
        
        public override void SetParrent(Hint item)
        {
            item.HintRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Hint item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(Hint item)
        {
            item.Clear();
        }
    }
}
