/*
 * Runs the in-game store dialog. Initialized caches the singletons, records the panel's original
 * size, hooks UpdateSeconds into the promo countdown and initializes every IAP button. SetDialog
 * prepares one opening: an optional promo button (starter or sale), the regular buttons with their
 * buys and remarks, and the callbacks used on close. The purchase callbacks find the bought button
 * by product id and pass it to OnClickButton, which credits hints and closes. Close(true) then
 * decides whether a rewarded video, the finish callback or a summary dialog follows, and Clear
 * resets everything for the next opening.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Models = MainApplication.Models;
using MainApplication.Models.Singletons;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using MainApplication.Views.Dialogs.Store;
using Sirenix.OdinInspector;
using System.Linq;

namespace MainApplication.Views.Dialogs
{
    public class StoreDialog : Dialog
    {
        //Vars
        public List<BuyButton> SaleBuyButtons;
        public List<BuyButton> BuyButtons;
        public BuyButton StarterButton;

        public float DurationHideScale;
        public float DurationBreath;
        public float DurationAdsFade;

        [BoxGroup("Video settings")]
        public int PauseVideoRuEs;
        [BoxGroup("Video settings")]
        public int PauseVideoOthers;

        /// <summary>
        /// Panel size captured in Initialized. SetDialog grows the panel from it, and Clear
        /// restores it.
        /// </summary>
        private Vector2 _sizeDelta;

        //Controllers or Models
        private Models.Store _store;
        private Models.Prefs _prefs;
        private Models.Localized _localized;

        private Controllers.PromoController _promoController;

        //Private vars
        private bool _promoActivity;
        private bool _buyAndClose;
        private System.Action _showVideo;
        private bool _activityShowVideo;
        /// <summary>
        /// Hints credited during this opening. The summary UniversalDialog shows them after close,
        /// and Clear resets them to 0.
        /// </summary>
        private int _addCountMoney;
        private Controllers.Advertising _advertising;

            private System.Action _finish;
        private int _currentSalePosition;
        private bool _block;
        private bool _close;
        private bool _activity;
        private bool _startActivityAds;

        private BuyButton _promoBuyButton;
        private IAPButton.IAPButtonStoreManager _iapButtonStoreManager;
        public override void Initialized()
        {
            base.Initialized();
            _advertising = UnitySingleton<Controllers.Advertising>.Instance;
            _sizeDelta = PanelRt.sizeDelta;
            _store = UnitySingleton<Models.Store>.Instance;
            _prefs = Singleton<Models.Prefs>.Instance;
            _localized = Singleton<Models.Localized>.Instance;
            _promoController = UnitySingleton<Controllers.PromoController>.Instance;
            // The promo controller pushes the remaining seconds here, and only a promo button that
            // is shown displays them.
            _promoController.SetViewMethod(UpdateSeconds);

            _iapButtonStoreManager = IAPButton.IAPButtonStoreManager.Instance;
            foreach (var saleBuyButton in SaleBuyButtons)
            {
                saleBuyButton.IapButton.Initialized();
            }
            foreach (var buyButton in BuyButtons)
            {
                buyButton.IapButton.Initialized();
            }

            StarterButton.IapButton.Initialized();
        }

        private void UpdateSeconds(int seconds)
        {
            // Negative values are ignored, which leaves the last displayed time in place.
            if(seconds >= 0)
            {
                if(_promoBuyButton != null)
                {
                    _promoBuyButton.SetRemarkTime(seconds);
                }
            } else
            {
                return;
            }
        }

        public override void Show()
        {
            SoundsController.Play (Models.Sounds.SoundType.PopUpStore);
            base.Show();
            Singleton<Models.Analytics>.Instance.TrackEvent(Models.Analytics.EventNames.StoreOpen);
        }

        public void SetDialog(System.Action finishClose, System.Action showVideo, bool activityShowVideo = true)
        {
            // These subscriptions are added on each SetDialog call and keep _activity in step with
            // the dialog's show and close events.
            EventShowStart += () => { _activity = true; };
            EventCloseStart += () => { _activity = false; };

            _showVideo = showVideo;
            _activityShowVideo = activityShowVideo;
            _finish = finishClose;
            // A snapshot of whether the first purchase is still pending. The prefs value can
            // change during purchases, but this copy does not.
            _startActivityAds = _prefs.ActivityAds;
            _promoActivity = _promoController.PromoActivity;
            // Position 0 is used before the first purchase. After it, the saved share step picks
            // the sale slot: step 2 selects SaleBuyButtons[2] and the StackCoins picture.
            _currentSalePosition = _startActivityAds ?  0 : _prefs.ShareCurrentStep; 

            if (_promoActivity)
            {
                if(_startActivityAds)
                {
                    // While the first purchase is pending, the promo is the starter offer with its
                    // ads badge. Otherwise it is the sale button at the current step, without the
                    // badge.
                    _promoBuyButton = StarterButton;
                    _promoBuyButton.SetBuy(_store.GetBuyFirstBuy, true);
                } else
                {
                    _promoBuyButton = SaleBuyButtons[_currentSalePosition];
                    _promoBuyButton.SetBuy(_store.GetShareBuy(), false);
                }

                _promoBuyButton.gameObject.SetActive(true);
                _promoBuyButton.StartBreath(DurationBreath);
                _promoBuyButton.SetMoneyView(_currentSalePosition);
                // The panel grows taller by one sale-button height to fit the promo row, and Clear
                // restores the stored size.
                PanelRt.sizeDelta = new Vector2(PanelRt.sizeDelta.x, _sizeDelta.y + SaleBuyButtons[0].RectTransform.sizeDelta.y);
            } else
            {
                // With no promo, the second regular button pulses instead, so BuyButtons needs at
                // least two entries.
                BuyButtons[1].StartBreath(DurationBreath);
            }

            List<Models.Store.Buy> buys = _store.GetBuyList();

            string benefit = _localized.GetLanguageText("store_remark");

            // buys must have at least as many entries as BuyButtons. The first button gets the
            // "store_remark_buy_it" text, and each later button j formats "store_remark" with
            // Benefit[j - 1], so j = 2 uses Benefit[1]. The ads badge follows the snapshot taken
            // above.
            for (int i = BuyButtons.Count, j = 0; j < i; j++)
            {
                BuyButtons[j].SetBuy(buys[j], _startActivityAds, j > 0 ? string.Format(benefit, _store.Benefit[j - 1]) : _localized.GetLanguageText("store_remark_buy_it"));
            }
        }

        public void OnCompleteSucces(Product product)
        {
            // Regular products are matched by IAP product id, and the id must belong to one of the
            // BuyButtons.
            BuyButton buy = BuyButtons.First((p) => p != null && p.IapButton.productId.Equals(product.definition.id));
            if (buy != null)
            {
                OnClickButton(buy);
                Singleton<Models.Analytics>.Instance.TrackHintsAmountChanges(true, buy.Buy.Hints, Models.Analytics.ResouceItemTypes.Purchase, product.definition.id);
            }
        }
        public void OnStartBuy()
        {
            // Marks a purchase as in progress; OnFailure and Clear remove the mark.
            _block = true;
        }

        public void OnCompleteSaleSucces(Product product)
        {
            // Reset here so that OnClickButton sets it again for this sale purchase.
            _prefs.PurchaseMadeAction = false;
            // The starter offer is checked first by product id, then the sale buttons.
            BuyButton buy = product.definition.id.Equals(StarterButton.IapButton.productId) ? StarterButton : SaleBuyButtons.First((p) => p != null && p.IapButton.productId.Equals(product.definition.id));
            if (buy != null)
            {
                OnClickButton(buy);
                Singleton<Models.Analytics>.Instance.TrackIAP(product, "store");
                Singleton<Models.Analytics>.Instance.TrackHintsAmountChanges(true, buy.Buy.Hints, Models.Analytics.ResouceItemTypes.PurchaseSale, product.definition.id);
            }
        }

        public void OnFailure(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            _block = false;

            // A close requested during the purchase is carried out only once the purchase has
            // failed.
            if (_close)
            {
                Close();
            }
        }

        private void OnClickButton(BuyButton buyButton)
        {
            Singleton<Models.Analytics>.Instance.TrackEvent(Models.Analytics.EventNames.StoreFinishBuyProduct, Models.Analytics.Param.ProductId, buyButton.IapButton.productId);
            UnitySingleton<Controllers.SoundsController>.Instance.Play(Models.Sounds.SoundType.BCoinsBuy);
            _prefs.PurchaseMadeAction = true;

            // PriceMax only ever rises: it is replaced only by a higher price than the one stored.
            if (_prefs.PriceMax < buyButton.Buy.Price)
            {
                _prefs.PriceMax = buyButton.Buy.Price;
            }

            _prefs.Hints += buyButton.Buy.Hints;
            // Counted apart from the stored total, so the summary dialog shows only what was
            // gained in this opening.
            _addCountMoney += buyButton.Buy.Hints;

            // The first purchase ends the ads period: the promo controller is told, the flag is
            // cleared, and the ads badges on all regular buttons fade out.
            if (_prefs.ActivityAds)
            {
                _promoController.FirstBuySucces();
                _prefs.ActivityAds = false;

                foreach (var item in BuyButtons)
                {
                    item.AdsHide(DurationAdsFade);
                }
            }
            // No video is offered after a purchase. Close is called without fromController, so the
            // follow-up choice in Close is skipped on this call.
            _activityShowVideo = false;
            Close();
        }

        public override void Close(bool fromController = false)
        {
            // Only closes requested by the controller choose what runs after the close; other
            // closes just call the base.
            if(fromController)
            {
                if (_activityShowVideo)
                {
                    Models.Prefs.Language language = _prefs.LanguageApplication;
                    int pause = 0;

                    // Spanish and Russian use their own pause in minutes, and every other language
                    // uses PauseVideoOthers.
                    if (language == Models.Prefs.Language.Es || language == Models.Prefs.Language.Ru)
                    {
                        pause = PauseVideoRuEs;
                    }
                    else
                    {
                        pause = PauseVideoOthers;
                    }
                    // The video is offered only when one is loaded and the last video was more
                    // than pause minutes ago. With a pause of 5 and a VideoTime of 10:00, a close
                    // at 10:06 shows the video, and a close at 10:03 runs _finish.
                    if (_advertising.IsLoadRewardedVideo() && _prefs.VideoTime.AddMinutes(pause) < System.DateTime.Now)
                    {
                        EventCloseFinish += _showVideo;
                    }
                    else
                    {
                        EventCloseFinish += _finish;
                    }
                }
                else if (_addCountMoney > 0)
                {
                    // When hints were bought and no video is pending, a Store-type UniversalDialog
                    // reports the amount and passes _finish on. If nothing was bought, no handler
                    // is added here.
                    EventCloseFinish += () => {
                        UnitySingleton<Controllers.DialogController>.Instance.ShowUniversalDialog(UniversalDialog.TypeDialog.Store, _addCountMoney, _finish);
                    };
                }
            }
            base.Close(fromController);
        }

        protected override void Clear()
        {
            base.Clear();
            _block = false;
            _close = false;
            if(_promoBuyButton != null)
            {
                // The promo button is hidden without a fade, which also stops its breath. Its
                // field is then dropped, so UpdateSeconds stops writing to it.
                _promoBuyButton.Hide(DurationHideScale, null, true);
                _promoBuyButton.gameObject.SetActive(false);
            }
            _promoBuyButton = null;
            PanelRt.sizeDelta = _sizeDelta;
            _addCountMoney = 0;

            // Each regular button is reset, which also stops the breath started on BuyButtons[1].
            foreach (var item in BuyButtons)
            {
                item.Clear();
            }
        }
    }
}
