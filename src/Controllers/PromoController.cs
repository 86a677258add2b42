using System;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Controllers
{
    /// <summary>
    /// Runs the store's promo row: the starter pack while ads are on, a sale pack after that. A promo
    /// lasts HoursActivityPromo; then none is offered for HoursNotActivityPromo. A sale bought during
    /// a promo moves the next sale to the first pack dearer than the dearest purchase; CountNotBuyStepDown
    /// promos in a row without a purchase move it one pack down.
    /// </summary>
    public class PromoController : UnitySingleton<PromoController>
    {
        public double HoursNotActivityPromo = 24;
        public double HoursActivityPromo = 24;
        public int CountNotBuyStepDown = 2;

        private Action<int> _viewMethod;
        private float _secondLeft;

        public bool PromoActivity
        {
            get
            {
                UpdatePromo();
                return Singleton<Prefs>.Instance.PromoActivity;
            }
        }

        /// <summary>
        /// The view gets the promo's remaining seconds once a second, or -1 while there is none.
        /// </summary>
        public void SetViewMethod(Action<int> viewMethod)
        {
            _viewMethod = viewMethod;
        }

        /// <summary>
        /// The first purchase ends the starter offer.
        /// </summary>
        public void FirstBuySucces()
        {
            if (Singleton<Prefs>.Instance.PromoActivity)
                FinishPromo();
        }

        private void Update()
        {
            _secondLeft -= Time.deltaTime;
            if (_secondLeft > 0)
                return;

            _secondLeft = 1;
            Prefs prefs = Singleton<Prefs>.Instance;
            UpdatePromo();
            _viewMethod?.Invoke(prefs.PromoActivity
                ? (int) (prefs.CurrentDateTimeStarPromo.AddHours(HoursActivityPromo) - DateTime.Now).TotalSeconds
                : -1);
        }

        private void UpdatePromo()
        {
            Prefs prefs = Singleton<Prefs>.Instance;
            // Read before Now: a first read stores Now - HoursNotActivityPromo, which must count as elapsed.
            DateTime start = prefs.CurrentDateTimeStarPromo;
            double hours = (DateTime.Now - start).TotalHours;

            if (!prefs.PromoActivity && hours >= HoursNotActivityPromo)
            {
                prefs.PromoActivity = true;
                prefs.PurchaseMadeAction = false;
                prefs.CurrentDateTimeStarPromo = DateTime.Now;
            }
            else if (prefs.PromoActivity && hours >= HoursActivityPromo)
            {
                FinishPromo();
            }
        }

        private void FinishPromo()
        {
            Prefs prefs = Singleton<Prefs>.Instance;
            prefs.PromoActivity = false;
            prefs.CurrentDateTimeStarPromo = DateTime.Now;
            if (prefs.ActivityAds)
                return;

            var shareBuys = UnitySingleton<Store>.Instance.ShareBuys;
            if (prefs.PurchaseMadeAction)
            {
                prefs.CountNotBuyPromo = 0;
                int step = shareBuys.FindIndex(b => b.Price > prefs.PriceMax);
                prefs.ShareCurrentStep = step < 0 ? shareBuys.Count - 1 : step;
            }
            else if (++prefs.CountNotBuyPromo >= CountNotBuyStepDown)
            {
                prefs.CountNotBuyPromo = 0;
                prefs.ShareCurrentStep = Math.Max(prefs.ShareCurrentStep - 1, 0);
            }
        }
    }
}
