/*
 * Pools Spice views for BasePool. Each item is parented through its SpiceRectTransform with local
 * values kept, toggled through its GameObject, and reset by its own Clear when returned.
 */
using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class SpicesPool : BasePool<Spice>
    {
        public SpicesPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                            parent,
                                                                                            defaultCount)
        {
        }
        
        public override void SetParrent(Spice item)
        {
            item.SpiceRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Spice item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(Spice item)
        {
            item.Clear();
        }
    }
}
