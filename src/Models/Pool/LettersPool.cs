using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools letters under the pool's parent transform.
    /// </summary>
    public class LettersPool : BasePool<Letter>
    {
        public LettersPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                              parent,
                                                                                              defaultCount)
        {
        }

        public override void SetParrent(Letter tempT)
        {
            // Passing false keeps local layout values instead of preserving the world position.
            tempT.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Letter tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }
        
        protected override void SetClear(Letter tempT)
        {
            tempT.Clear();
        }
    }
}
