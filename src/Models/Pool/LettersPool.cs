/*
 * Pools Letter views for BasePool. Each item is parented under the pool container with its local
 * layout kept, shown or hidden through its GameObject, and reset by its own Clear when pushed
 * back.
 */
using MainApplication.Views.Game;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class LettersPool : BasePool<Letter>
    {
        public LettersPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                              parent,
                                                                                              defaultCount)
        {
        }

        public override void SetParrent(Letter item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(Letter item, bool active)
        {
            item.gameObject.SetActive(active);
        }
        
        protected override void SetClear(Letter item)
        {
            item.Clear();
        }
    }
}
