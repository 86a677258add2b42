using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools spices, reparenting through their own RectTransform.
    /// </summary>
    public class SpicesPool : BasePool<Spice>
    {
        public SpicesPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                            parent,
                                                                                            defaultCount)
        {
        }
        
        public override void SetParrent(Spice tempT)
        {
            // Moves SpiceRectTransform, and passing false keeps its local layout.
            tempT.SpiceRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Spice tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }

        protected override void SetClear(Spice tempT)
        {
            tempT.Clear();
        }
    }
}
