using System;
using System.Collections.Generic;
using MainApplication.Models.Singletons;

namespace MainApplication.Models
{
    /// <summary>
    /// Prices and rewards of the coin (hint) economy, and the packs sold in the store.
    /// </summary>
    public class Store : UnitySingleton<Store>
    {
        [Serializable]
        public class Buy
        {
            public float Price;
            public int Hints;

            public Buy(float price, int hints)
            {
                Price = price;
                Hints = hints;
            }
        }

        public int StartMoney = 200;
        public int HintHelp = 50;
        public int HintShowVideo = 25;
        public int CountMoneyInSocial = 100;
        public int Gratuity = 10;

        /// <summary>
        /// The extra share of packs 2..n over the first, shown in their "store_remark".
        /// </summary>
        public List<int> Benefit = new List<int> {50, 100, 150};

        /// <summary>
        /// The regular packs, one per regular store button, in button order.
        /// </summary>
        public List<Buy> BuyList = new List<Buy>
        {
            new Buy(0.99f, 200), new Buy(1.99f, 600), new Buy(4.99f, 2000), new Buy(9.99f, 5000)
        };

        /// <summary>
        /// The sale packs, one per sale button; Prefs.ShareCurrentStep picks the one on offer.
        /// </summary>
        public List<Buy> ShareBuys = new List<Buy>
        {
            new Buy(0.99f, 400), new Buy(1.99f, 1200), new Buy(4.99f, 4000)
        };

        /// <summary>
        /// The starter pack, offered while ads are on.
        /// </summary>
        public Buy FirstBuy = new Buy(0.99f, 500);

        public Buy GetBuyFirstBuy => FirstBuy;

        public List<Buy> GetBuyList()
        {
            return BuyList;
        }

        public Buy GetShareBuy()
        {
            return ShareBuys[Singleton<Prefs>.Instance.ShareCurrentStep];
        }
    }
}
