/*
 * Pools FlyingEnergy views for BasePool. Each hook works on the item's transform or GameObject,
 * and returned items are reset with their own Clear so that Pop hands out a fresh one.
 */
using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class FlyingEnergiesPool : BasePool<FlyingEnergy>
    {
        public FlyingEnergiesPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                            parent,
                                                                                            defaultCount)
        {
        }

        public override void SetParrent(FlyingEnergy item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(FlyingEnergy item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(FlyingEnergy item)
        {
            item.Clear();
        }
    }
}
