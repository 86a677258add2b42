// Stand-in for Unity IAP (UnityEngine.Purchasing): Product, PurchaseFailureReason and the codeless IAPButton with its store
// manager. Billing is a plain stand-in: every purchase request prints "[billing] ..." and answers unpaid through
// onPurchaseFailed; only a test's own call (IAPButtonStoreManager.TestCompletePurchase) makes one pay.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
    }

    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        /// <summary>
        /// The project's own addition to IAPButton (not in the plug-in): one-time setup that StoreDialog calls while the
        /// dialog is still inactive. It does what the plug-in's Start/OnEnable do: the button's click starts the purchase,
        /// and the button is registered with the store manager.
        /// </summary>
        public void Initialized()
        {
            GetComponent<Button>()?.onClick.AddListener(PurchaseProduct);
            IAPButtonStoreManager.Instance.AddButton(this);
        }

        public void PurchaseProduct() => IAPButtonStoreManager.Instance.InitiatePurchase(productId);

        public class IAPButtonStoreManager
        {
            public static IAPButtonStoreManager Instance { get; } = new IAPButtonStoreManager();

            private readonly List<IAPButton> _buttons = new List<IAPButton>();
            // Placeholder prices by product id, in the order the ids are first registered: 0.99, 1.99, ...
            private readonly Dictionary<string, decimal> _prices = new Dictionary<string, decimal>();
            private int _transactions;

            public void AddButton(IAPButton button)
            {
                if (!_buttons.Contains(button)) _buttons.Add(button);
                if (!_prices.ContainsKey(button.productId)) _prices[button.productId] = 0.99m + _prices.Count;
            }

            public Product GetProduct(string productId) => new Product
            {
                definition = new ProductDefinition { id = productId },
                metadata = new ProductMetadata { isoCurrencyCode = "USD", localizedPrice = _prices.GetValueOrDefault(productId) }
            };

            /// <summary>Billing stand-in: every request answers unpaid.</summary>
            public void InitiatePurchase(string productId)
            {
                Runtime.Log($"[billing] purchase {productId}: unpaid");
                var product = GetProduct(productId);
                foreach (var button in Buttons(productId)) button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
            }

            /// <summary>
            /// TEST ONLY: completes a paid purchase of the product, firing onPurchaseComplete on the active buttons with that id.
            /// Nothing in the game calls it.
            /// </summary>
            public void TestCompletePurchase(string productId)
            {
                Runtime.Log($"[billing] test purchase {productId}: paid");
                var product = GetProduct(productId);
                var transaction = "test-" + ++_transactions;
                var json = $"{{\"orderId\":\"{transaction}\",\"productId\":\"{productId}\"}}";
                var payload = $"{{\"json\":\"{Escape(json)}\",\"signature\":\"test-signature\"}}";
                product.receipt = $"{{\"Store\":\"GooglePlay\",\"TransactionID\":\"{transaction}\",\"Payload\":\"{Escape(payload)}\"}}";
                foreach (var button in Buttons(productId)) button.onPurchaseComplete.Invoke(product);
            }

            private static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\"", "\\\"");

            // Like the plug-in, only buttons that are active now get the answer.
            private List<IAPButton> Buttons(string productId) =>
                _buttons.FindAll(b => b != null && b.productId == productId && b.gameObject.activeInHierarchy);
        }
    }
}
