/*
 * Shows one store product as a button. SetBuy fills in the price as "N$", the hint count, an
 * optional remark and the ads badge. OnClickBuy only reports the purchase start to analytics with
 * the IAP product id. The animations use two DOTween fields: _sequence holds the fade used by
 * Hide, and _sequenceBreath holds the pulsing scale that StartBreath begins and FinishBreath
 * stops. Clear undoes both and reactivates the object, so SetBuy can fill the same button again.
 */
using DG.Tweening;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MainApplication.Views.Dialogs.Store
{
    public class BuyButton : MonoBehaviour
    {
        public enum TypeProduct
        {
            Sale,
            Normal

        }
        [Required]
        public CanvasGroup CanvasGroup;
        [Required]
        public RectTransform RectTransform;
        [Required]
        public TextMeshProUGUI PriceText;
        [Required]
        public CanvasGroup Ads;
        [Required]
        public TextMeshProUGUI HintsText;
        [Required]
        public TextMeshProUGUI RemarkText;
        [Required]
        public MoneyView MoneyView;
        [Required]
        public IAPButton IapButton;

        /// <summary>
        /// Chooses the analytics event that OnClickBuy reports: Normal gives the regular start-buy
        /// event, and any other value gives the sale one.
        /// </summary>
        public TypeProduct ProductType;

        public Models.Store.Buy Buy { get; private set; }

        private Sequence _sequence;



        /// <summary>
        /// Non-null while a breath animation runs. StartBreath uses it as a guard, and FinishBreath
        /// sets it back to null.
        /// </summary>
        private Sequence _sequenceBreath;


        public void OnClickBuy()
        {
            Singleton<Models.Analytics>.Instance.TrackEvent(ProductType == TypeProduct.Normal ? Models.Analytics.EventNames.StoreStartBuyProduct : Models.Analytics.EventNames.StoreStartBuySaleProduct, Models.Analytics.Param.ProductId, IapButton.productId);
        }

        public void SetBuy(Models.Store.Buy buy, bool activityAds, string remark = null)
        {
            Buy = buy;
            PriceText.text = string.Format("{0}$", buy.Price);
            HintsText.text = buy.Hints.ToString();

            // A null remark leaves whatever RemarkText already shows, such as the countdown
            // written by SetRemarkTime.
            if (remark != null)
            {
                RemarkText.text = remark;
            }
            ActivityAds(activityAds);
        }
        public void ActivityAds(bool activityAds)
        {
            // Both the active state and the alpha are set, so a badge faded to 0 by AdsHide
            // becomes visible again when it is re-enabled.
            Ads.gameObject.SetActive(activityAds);
            Ads.alpha = activityAds ? 1 : 0;
        }
        public void SetMoneyView(int index)
        {
            // The index is cast straight to MoneyType, so it must fall within both the enum and
            // MoneyView's sprite array.
            this.MoneyView.SetType((MoneyView.MoneyType)index);
        }

        public void SetRemarkTime(int second)
        {
            RemarkText.text = GetTime(second);
        }

        /// <summary>
        /// Formats seconds as clock text. With showThree it is hours:minutes:seconds, so 3725 gives
        /// "01:02:05". Without it only two fields are shown: hours:minutes from one hour up (3725
        /// gives "01:02"), and minutes:seconds below that (125 gives "02:05").
        /// </summary>
        public static string GetTime(int second, bool showThree = true)
        {
            if(showThree)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}", second / 3600, second%3600 /60 , second % 60);
            } else
            {
                if (second >= 3600)
                {
                    return string.Format("{0:D2}:{1:D2}", second / 3600, second % 3600 / 60);
                }
                return string.Format("{0:D2}:{1:D2}", second %3600 / 60, second % 60);
            }
        }

        /// <summary>
        /// With durationMoment the button hides at once; otherwise CanvasGroup first fades to 0
        /// over duration. Hiding deactivates the object, runs finish if one is given, and stops any
        /// breath animation.
        /// </summary>
        public void Hide(float duration, System.Action finish, bool durationMoment = false)
        {
            System.Action hide = () =>
            {
                gameObject.SetActive(false);
                finish?.Invoke();

                FinishBreath();
            };

            if (durationMoment)
            {
                hide.Invoke();
            }
            else
            { 
                _sequence = DOTween.Sequence().Append(CanvasGroup.DOFade(0, duration)).OnComplete(()=> {
                    hide.Invoke();
                });
            }
        }

        public void AdsHide(float duration)
        {
            // Fades the ads badge out and deactivates it only when the fade completes.
            // ActivityAds(true) brings it back.
            Ads.DOFade(0, duration).OnComplete(()=> {
                Ads.gameObject.SetActive(false);
            });
        }

        public void Clear()
        {
            // Killing the fade sequence drops its completion callback, so an interrupted Hide
            // never deactivates the object or calls its finish.
            if (_sequence != null)
            {
                _sequence.Kill();
            }
            Buy = null;
            PriceText.text = HintsText.text = RemarkText.text = string.Empty;
            FinishBreath();
            // Any remaining CanvasGroup tween is completed and killed before the alpha is forced
            // back to 1.
            CanvasGroup.DOKill(true);
            CanvasGroup.alpha = 1;
            gameObject.SetActive(true);
        }

        public void StartBreath(float duration)
        {
            // A breath that is already running is left alone, so repeated calls don't stack
            // animations.
            if(_sequenceBreath != null)
            {
                return;
            }

            Vector3 smallScale = new Vector3(0.97f, 0.97f, 1);
            Vector3 largeScale = new Vector3(1.03f, 1.03f, 1); 
            
            // First eases from the current scale down to 0.97 over half the duration. The callback
            // then swaps in an endless loop: grow to 1.03 over duration, then from time duration
            // shrink back to 0.97 over duration, so one full cycle takes 2 × duration. Because the
            // field is replaced, FinishBreath kills whichever stage is current.
            _sequenceBreath = DOTween.Sequence().Append(RectTransform.DOScale(smallScale, duration / 2));
            _sequenceBreath.AppendCallback(() => {
                _sequenceBreath = DOTween.Sequence().Append(RectTransform.DOScale(largeScale, duration)).Insert(duration, RectTransform.DOScale(smallScale, duration)).SetLoops(-1);
            });
        }

        public void FinishBreath()
        {
            if(_sequenceBreath != null)
            {
                _sequenceBreath.Kill();
                _sequenceBreath = null;
                // The scale is reset only when a breath was running; otherwise the transform is
                // left as it is.
                RectTransform.localScale = Vector3.one;
            }
        }
    }
}
