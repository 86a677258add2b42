/*
 * Pools ComponentPizza views for BasePool, parenting them under the pool container, toggling their
 * GameObject and calling their Clear when they come back.
 */
using MainApplication.Views.Game.PizzaCooking;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class ComponentsPizzaPool : BasePool<ComponentPizza>
    {
        public ComponentsPizzaPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
            parent,
            defaultCount)
        {
        }

        public override void SetParrent(ComponentPizza item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(ComponentPizza item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(ComponentPizza item)
        {
            item.Clear();
        }
    }
}
