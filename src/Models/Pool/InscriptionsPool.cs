/*
 * Pools Inscription views for BasePool. Each item is parented through its InscriptionRectTransform
 * under the pool container, toggled through its GameObject, and reset by Clear when it comes back.
 */
using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class InscriptionsPool : BasePool<Inscription>
    {
        public InscriptionsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                 parent,
                                                                                                 defaultCount)
        {
        }

        public override void SetParrent(Inscription item)
        {
            item.InscriptionRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Inscription item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(Inscription item)
        {
            item.Clear();
        }
    }
}
