/*
 * Shows a coin-pile picture chosen by MoneyType. SetType stores the type, takes the sprite at the
 * enum's ordinal from Moneys and resizes the image to that sprite, and Awake applies the
 * serialized Type once.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Dialogs.Store
{
    public class MoneyView : MonoBehaviour
    {
        public enum MoneyType
        {
            Coin,
            Coins,
            StackCoins,
            LotCoins,
            BigPileCoins,
            ChestCoins,
            SupreHandful
        }
        [Required]
        public Image MoneyImage;
        /// <summary>
        /// Ordered to match MoneyType, so index 0 is Coin and index 6 is SupreHandful; the array
        /// needs one sprite for each enum value in use.
        /// </summary>
        public Sprite[] Moneys;

        public MoneyType Type;
        private void Awake()
        {
            SetType(Type);
        }

        public void SetType(MoneyType type)
        {
            Type = type;
            MoneyImage.sprite = Moneys[(int)Type];
            MoneyImage.SetNativeSize();
        }
    }
}
