using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Derives from IStoreListener and implements the methods
/// that are fired when IAP is initialized, purchases are processed etc.
/// </summary>
public class IAPHandler : SingletonHandler<IAPHandler>, IStoreListener
{
    #region identifiers
    /// <summary>
    /// These ids are registered with the store in InitializePurchasing and compared ordinally
    /// (case-sensitive) in ProcessPurchase. Changing them after initialization does not change
    /// which products are registered.
    /// </summary>
    public static string tier1 = "com.telbera.cosmickittens.inapp.tier1";
    public static string tier2 = "com.telbera.cosmickittens.inapp.tier2";
    public static string tier3 = "com.telbera.cosmickittens.inapp.tier3";
    public static string tier4 = "com.telbera.cosmickittens.inapp.tier4";
    public static string fullVersion_NoConsumable = "com.telbera.cosmickittens.inapp.noads";
    #endregion

    /// <summary>
    /// Exposes the singleton instance held by SingletonHandler.
    /// </summary>
    public static IAPHandler Instance { get { return _Instance; } }
    
    // Unity IAP objects 
    private static IStoreController m_StoreController;
    /// <summary>
    /// Static, so IsInitialized reflects the store state no matter which instance received
    /// OnInitialized.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Only the most recent caller's handlers are kept. A second BuyProduct or RestorePurchases
    /// call replaces the first one's callbacks before its result arrives.
    /// </summary>
    private System.Action _purchaseSuccess;
    private System.Action<string> _purchaseFailed;

    private System.Action _restoreSuccess;
    private System.Action<string> _restoreFailed;
    private System.Action<bool> _initializeResponse;
    private System.Action _androidRestoreSuccess;
    #region public_methods

    public void InitializePurchasing(System.Action<bool> response)
    {
        InitializePurchasing(response, null);
    }

    public void InitializePurchasing(System.Action<bool> response, System.Action androidRestoreResponse)
    {
        // The callbacks are stored before the early return, so a repeat call still replaces the
        // Android restore handler and gets true synchronously.
        _initializeResponse = response;
        _androidRestoreSuccess = androidRestoreResponse;
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            if (_initializeResponse != null)
            {
                _initializeResponse(true);
            }
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        // Add our purchasable products, noting that the store-specific 
        // identifier for a purchasable may differ between Apple App Store and 
        // Google Play Store. Unity Purchasing resolves this difference.
        builder.AddProduct(fullVersion_NoConsumable, ProductType.NonConsumable);
        // Four consumable tiers plus the non-consumable above. ProcessPurchase maps these same ids
        // to gem amounts.
        builder.AddProduct(tier1, ProductType.Consumable);
        builder.AddProduct(tier2, ProductType.Consumable);
        builder.AddProduct(tier3, ProductType.Consumable);
        builder.AddProduct(tier4, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    // Check if Unity Purchasing has been initialized.
    public static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Call this to buy a product by inappId
	public void BuyProduct(string inappId, System.Action pSuccess, Action<string> pFailed) { 
        // The handlers are replaced even when no purchase starts. If IAP is not initialized or the
        // product is unavailable, BuyProductID only logs and neither callback fires.
        _purchaseSuccess = pSuccess;
        _purchaseFailed = pFailed;

        BuyProductID(inappId);
	}

    // Buy the product
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store 
            // and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                DebugUtils.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response (either PurchaseProcessingResult.Complete or PurchaseProcessingResult.Pending) in ProcessPurchase() 
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                DebugUtils.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            DebugUtils.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer.
    public void RestorePurchases(System.Action pSuccess, Action<string> pFailed)
    {
        _restoreSuccess = pSuccess;
        _restoreFailed = pFailed;
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            if (_restoreFailed != null)
            {
                // Failure codes passed to callers: "notinitialized" here, "rfailed" when the Apple
                // restore reports false, and "pfailed" for an unsupported platform. Purchase
                // failures also use "pfailed".
                _restoreFailed("notinitialized");
            }
            DebugUtils.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            DebugUtils.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                DebugUtils.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // The result only says whether the restore request succeeded. Restored products
                // are granted separately through ProcessPurchase, one call each.
                if(!result){
                    if(_restoreFailed != null)
                    {
                        _restoreFailed("rfailed");
                    }
                }else{
                    if(_restoreSuccess != null)
                    {
                        _restoreSuccess();
                    }
                }
            });
        }
        // Otherwise ...
        else
        {
            // ... report that restoring is not supported here
            if (_restoreFailed != null)
            {
                // Only iPhone and macOS players run an explicit restore here; every other platform
                // gets "pfailed".
                _restoreFailed("pfailed");
            }
            DebugUtils.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    #endregion

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        DebugUtils.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        ProductCollection products = controller.products;
        var len = products.all.Length;
        for (int i = 0; i < len; ++i)
        {            
            // Diagnostic dump of the store metadata for every registered product.
            DebugUtils.Log("L_Title: " + products.all[i].metadata.localizedTitle
                           + " L_Description: " + products.all[i].metadata.localizedDescription
                           + " Iso_Price: " + products.all[i].metadata.isoCurrencyCode
                           + " L_Price: " + products.all[i].metadata.localizedPrice);
        }

        // Both store references are set before this callback runs, so IsInitialized is already
        // true inside it.
        if (_initializeResponse != null)
        {
            _initializeResponse(true);
        }
    }

    public static Product[] GetStoreProducts()
    {
        if (!IsInitialized())
        {
            DebugUtils.Log("Trying to get products but IAP is not initialized...");
            // Returns null rather than an empty array when IAP is not ready, so callers must check
            // for null.
            return null;
        }

        if (m_StoreController == null)
        {
            DebugUtils.Log("m_StoreController is null. Cannot get opponents...");
            return null;
        }

        ProductCollection products = m_StoreController.products;
        
        return products.all;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        if (_initializeResponse != null)
        {
            _initializeResponse(false);
        }
        DebugUtils.Log("OnInitializeFailed InitializationFailureReason:" + error);

    }


    /// <summary>
    /// Returning Complete tells the store the transaction is finished and need not be delivered
    /// again, so the reward is granted synchronously before returning.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A known product has been purchased by this user.

        if (String.Equals(args.purchasedProduct.definition.id, fullVersion_NoConsumable, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, tier1, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, tier2, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, tier3, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, tier4, StringComparison.Ordinal))
        {
            DebugUtils.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The non-consumable sets premium and adds 3000 gems. The consumable tiers add 750,
            // 1750, 2750 and 3750 gems, each 1000 more than the one before.
            if (String.Equals(args.purchasedProduct.definition.id, fullVersion_NoConsumable, StringComparison.Ordinal))
            {
                DebugUtils.Log("Making this user Premium....");
                UserProfile.Instance.IsPremium = true;
                DebugUtils.Log("Adding 3000 gems....");
                UserProfile.Instance.IncrementGemsWon(3000);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, tier1, StringComparison.Ordinal))
            {
                DebugUtils.Log("Adding 750 gems....");
                UserProfile.Instance.IncrementGemsWon(750);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, tier2, StringComparison.Ordinal))
            {
                DebugUtils.Log("Adding 1750 gems....");
                UserProfile.Instance.IncrementGemsWon(1750);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, tier3, StringComparison.Ordinal))
            {
                DebugUtils.Log("Adding 2750 gems....");
                UserProfile.Instance.IncrementGemsWon(2750);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, tier4, StringComparison.Ordinal))
            {
                DebugUtils.Log("Adding 3750 gems....");
                UserProfile.Instance.IncrementGemsWon(3750);
            }

            // The purchase callback fires for restored transactions as well as new ones.
            if (_purchaseSuccess != null)
            {
                _purchaseSuccess();
            }

            // On Android this fires for every recognised product, consumable or not, after the
            // purchase callback.
            if (Application.platform == RuntimePlatform.Android && _androidRestoreSuccess != null)
            {
                _androidRestoreSuccess();
            }
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // An unrecognised id reports "pfailed", yet the transaction is still returned as
            // Complete below.
            if (_purchaseFailed != null)
            {
                _purchaseFailed("pfailed");
            }
            DebugUtils.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating that this product has completely been received.
        return PurchaseProcessingResult.Complete;
    }

    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        if (_purchaseFailed != null)
        {
            // The failure reason is only logged; callers always receive the plain "pfailed" code.
            _purchaseFailed("pfailed");
        }
        DebugUtils.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
    #endregion
}
