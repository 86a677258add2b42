/*
 * Supplies BasePool's hooks for CountryView items. Parenting keeps the local layout under the pool
 * container, activation goes through the GameObject, and each returned view is reset by its own
 * Clear.
 */
using MainApplication.Views.Progress;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class CountriesViewsPool : BasePool<CountryView>
    {
        public CountriesViewsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                    parent,
                                                                                                    defaultCount)
        {
        }

        public override void SetParrent(CountryView item)
        {
            item.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(CountryView item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(CountryView item)
        {
            item.Clear();
        }
    }
}
