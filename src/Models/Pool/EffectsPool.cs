/*
 * Pools Effects items for BasePool. A returned effect is reparented under the pool container with
 * local values kept, deactivated, and cleared by its own Clear before it is stacked.
 */
using MainApplication.Views;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class EffectsPool : BasePool<Views.Effects>
    {
        public EffectsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                               parent,
                                                                                               defaultCount)
        {
            
        }
        
        public override void SetParrent(Effects item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Effects item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(Effects item)
        {
            item.Clear();
        }
    }
}
