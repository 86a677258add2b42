/*
 * Supplies BasePool's hooks for Sound items. A returned sound is reparented under the pool
 * container, deactivated, and cleared through its own Clear before Pop can reuse it.
 */
using MainApplication.Views;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class SoundsPool : BasePool<Sound>
    {
        public SoundsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                           parent,
                                                                                           defaultCount)
        {
        }

        public override void SetParrent(Sound item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Sound item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(Sound item)
        {
            item.Clear();
        }
    }
}
