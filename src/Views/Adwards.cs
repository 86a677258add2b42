/*
 * Holds the reward items and shows the ones already earned, based on the stored last index. On
 * request it scrolls the strip to one item and hands that item's appearance animation to the
 * scroll as a callback. Initialized must run before UpdateState, because it fetches the
 * preferences object that UpdateState reads.
 */
using System;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views
{
    public class Adwards : MonoBehaviour, IInitialized
    {
        [Required] [SceneObjectsOnly] public ScrollStaticContent ScrollStaticContent;

        public Adward[] AdwardsChef;

        private int _current;
        private Prefs _prefs;

        public void Start()
        {
        }

        public void OnClick()
        {
            // Shows the current index and then advances it, wrapping to 0 after the last item, so
            // repeated clicks cycle through every item.
            ShowAdward(_current++);
            if (_current == AdwardsChef.Length)
            {
                _current = 0;
            }
        }

        public void ShowAdward(int index, Action finish = null)
        {
            var adward = AdwardsChef[index];
            // The item's animation is passed to MoveHorizontal as its callback instead of being
            // played directly.
            ScrollStaticContent.MoveHorizontal(adward.XLocalPosition(), () => { adward.ShowPlayAdward(finish); });
        }

        public void Initialized()
        {
            _prefs = Singleton<Prefs>.Instance;
            UpdateState();
        }

        public void UpdateState()
        {
            var lastIndex = _prefs.AdwardsLastId;

            for (var i = 0; i < AdwardsChef.Length; i++)
            {
                // Items up to and including the stored index are shown. For example, index 2 shows
                // items 0 to 2 and hides the rest.
                if (i <= lastIndex)
                {
                    AdwardsChef[i].Show();
                }
                else
                {
                    AdwardsChef[i].Hide();
                }
            }
        }

        public enum AdwardType
        {
            Wine,
            Mask,
            Budda,
            Carpet,
            Bull,
            Vase,
            Boomerang,
            Elephant,
            Issues,
            Turret,
            BeerMug,
            Watch,
            Monaci,
            Samovar,
            Refrigerator
        }
    }
}
