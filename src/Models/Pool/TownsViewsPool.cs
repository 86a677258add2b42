/*
 * Supplies BasePool's hooks for TownView items. They are parented under the pool container without
 * changing local placement, shown or hidden through their GameObject, and cleared before being
 * stacked again.
 */
using MainApplication.Views.Progress;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class TownsViewsPool : BasePool<TownView>
    {
        public TownsViewsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                 parent,
                                                                                                 defaultCount)
        {
        }

        public override void SetParrent(TownView item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }
        
        protected override void SetActive(TownView item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(TownView item)
        {
            item.Clear();
        }
    }
}
