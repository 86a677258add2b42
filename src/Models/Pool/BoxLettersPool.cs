using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools letter boxes under the pool's parent transform.
    /// </summary>
    public class BoxLettersPool : BasePool<BoxLetter>
    {
        public BoxLettersPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                parent,
                                                                                                defaultCount)
        {
        }

        public override void SetParrent(BoxLetter tempT)
        {
            // Passing false keeps local layout values instead of preserving the world position.
            tempT.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(BoxLetter tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }

        protected override void SetClear(BoxLetter tempT)
        {
            tempT.Clear();
        }
    }
}
