// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store. Initialize hands the listener a controller with
// the products the game configured; every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined), except one
// that a test's own call to TestPayNextPurchase lets through to ProcessPurchase. Nothing is ever granted here.

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static bool payNextPurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
        }

        // Not Unity API, for tests only: the next InitiatePurchase pays and calls the listener's ProcessPurchase,
        // with a receipt that no validator accepts.
        public static void TestPayNextPurchase()
        {
            payNextPurchase = true;
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!payNextPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                payNextPurchase = false;
                product.receipt = "unsigned test receipt";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }
    }
}
