using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject {
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener {
        // Unity IAP objects
        private IStoreController m_StoreController;
        private IExtensionProvider m_StoreExtensionProvider;

        // Product identifiers for all products capable of being purchased: "convenience" general identifiers for use with Purchasing, and their store-specific identifier counterparts
        // for use with and outside of Unity Purchasing. Define store-specific identifiers also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

        // General product identifiers for the consumable, non-consumable, and subscription products.
        // Use these handles in the code to reference which product to purchase. Also use these values
        // when defining the Product Identifiers on the store. Except, for illustration purposes, the
        // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
        // specific mapping to Unity Purchasing's AddProduct, below.
        public static string kProductIDConsumable = "50000_coins";
        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        /// <summary>
        /// Initialization runs only while no controller is stored; OnInitialized is the only place
        /// that sets it.
        /// </summary>
        void Start () {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null) {
                // Begin to configure our connection to Purchasing
                InitializePurchasing ();
            }
        }

        public void InitializePurchasing () {
            // If we have already connected to Purchasing ...
            if (IsInitialized ()) {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct (kProductIDConsumable, ProductType.Consumable);
            // Continue adding the non-consumable product.
            builder.AddProduct (kProductIDNonConsumable, ProductType.NonConsumable);
            // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
            // if the Product ID was configured differently between Apple and Google stores. Also note that
            // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs
            // must only be referenced here.
            builder.AddProduct (kProductIDSubscription, ProductType.Subscription, new IDs () {
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name }
            });

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize (this, builder);
        }

        /// <summary>
        /// Both references are assigned together in OnInitialized, so before that callback, or
        /// after a failed initialization, every purchase and restore call logs and returns.
        /// </summary>
        private bool IsInitialized () {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyConsumable () {
            BuyProductID (kProductIDConsumable);
        }

        public void BuyNonConsumable () {
            BuyProductID (kProductIDNonConsumable);
        }

        public void BuySubscription () {
            BuyProductID (kProductIDSubscription);
        }

        /// <summary>
        /// The purchase is only started here; its outcome arrives later in ProcessPurchase or
        /// OnPurchaseFailed. WithID returns null for an identifier that was not added in
        /// InitializePurchasing, which the null check covers.
        /// </summary>
        void BuyProductID (string productId) {
            if (IsInitialized ()) {
                Product product = m_StoreController.products.WithID (productId);
                if (product != null && product.availableToPurchase) {
                    Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase (product);
                } else {
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }


        /// <summary>
        /// Only iOS and macOS players take the restore path; every other platform only logs.
        /// Restored items come back through ProcessPurchase, not through this callback, which
        /// reports only the result value.
        /// </summary>
        public void RestorePurchases () {
            if (!IsInitialized ()) {
                Debug.Log ("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {
                Debug.Log ("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
                apple.RestoreTransactions ((result) => {
                    Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            } else {
                Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Storing both references is what makes IsInitialized true; the Buy methods do nothing
        /// until this runs.
        /// </summary>
        public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
            Debug.Log ("OnInitialized: PASS");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        /// <summary>
        /// The references stay null, so purchases keep failing until InitializePurchasing is called
        /// again and succeeds.
        /// </summary>
        public void OnInitializeFailed (InitializationFailureReason error) {
            Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Products are matched by their general identifiers with an ordinal comparison, so the
        /// subscription arrives here as kProductIDSubscription even though the stores know it by
        /// the store-specific names.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
            if (String.Equals (args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal)) {
                Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // Needs a PlayerMoney on this same GameObject. AddMoney saves the new balance at
                // once, so the grant persists before Complete is returned.
                GetComponent<PlayerMoney> ().AddMoney (50000, false);
                // The check skips the call when no AdsManager instance exists.
                if (AdsManager.Instance) AdsManager.Instance.TurnAdsOff ();
            } else if (String.Equals (args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal)) {
                Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            } else if (String.Equals (args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal)) {
                Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            } else {
                Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs
            // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud,
            // and when that save is delayed.
            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// The log uses the store-specific identifier, so the subscription shows its Apple or
        /// Google name here, not the general handle.
        /// </summary>
        public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
