/*
 * Pools BoxLetter views for BasePool. Returned items are reparented under the pool container,
 * hidden through their GameObject, and reset with their own Clear.
 */
using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class BoxLettersPool : BasePool<BoxLetter>
    {
        public BoxLettersPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                parent,
                                                                                                defaultCount)
        {
        }

        public override void SetParrent(BoxLetter item)
        {
            // Passing false keeps the item's local position, rotation and scale rather than its
            // world placement.
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(BoxLetter item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(BoxLetter item)
        {
            item.Clear();
        }
    }
}
