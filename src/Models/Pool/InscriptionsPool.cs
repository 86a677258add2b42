using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools inscriptions, reparenting through their own RectTransform.
    /// </summary>
    public class InscriptionsPool : BasePool<Inscription>
    {
        public InscriptionsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                 parent,
                                                                                                 defaultCount)
        {
        }

        public override void SetParrent(Inscription tempT)
        {
            // Moves InscriptionRectTransform, and passing false keeps its local layout.
            tempT.InscriptionRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Inscription tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }

        protected override void SetClear(Inscription tempT)
        {
            tempT.Clear();
        }
    }
}
