using MainApplication.Views.Progress;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    /// <summary>
    /// Pools country views under the pool's parent transform.
    /// </summary>
    public class CountriesViewsPool : BasePool<CountryView>
    {
        public CountriesViewsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                    parent,
                                                                                                    defaultCount)
        {
        }

        public override void SetParrent(CountryView tempT)
        {
            // Passing false keeps local layout values instead of preserving the world position.
            tempT.transform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(CountryView tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }

        protected override void SetClear(CountryView tempT)
        {
            tempT.Clear();
        }
    }
}
