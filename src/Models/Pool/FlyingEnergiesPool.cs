using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools flying energy views under the pool's parent transform.
    /// </summary>
    public class FlyingEnergiesPool : BasePool<FlyingEnergy>
    {
        public FlyingEnergiesPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                            parent,
                                                                                            defaultCount)
        {
        }

        public override void SetParrent(FlyingEnergy tempT)
        {
            // Passing false keeps local layout values instead of preserving the world position.
            tempT.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(FlyingEnergy tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }

        protected override void SetClear(FlyingEnergy tempT)
        {
            tempT.Clear();
        }
    }
}
