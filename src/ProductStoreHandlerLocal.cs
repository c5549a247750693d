/*
 * Stands in for a real store with a hard-coded catalogue. Setup marks the handler available and
 * reports success after one second. LoadProducts returns the fixed product list after three
 * seconds whatever SKUs are asked for, Purchase reports a failed transaction at once,
 * RestorePurchases reports every offered product as restored, and ValidateReceipt marks any
 * transaction as validated. Product titles and descriptions are looked up through the
 * LocalizationManager singleton when the catalogue is built, so that singleton must exist before
 * LoadProducts is called. None of the separate failure callbacks handed to these methods is ever
 * invoked.
 */
using System;
using ZensaLor;
using UnityEngine;

/// <summary>
/// Local store handler that simulates a store with a fixed catalogue of products, without contacting any real store.
/// </summary>
public class ProductStoreHandlerLocal : IProductStoreHandler
{
    /// <summary>
    /// Implementations of this method should statically return the PurchasingSystem that the inheriting product store
    /// handler implementation serves.
    /// </summary>
    public PurchasingSystem PurchasingSystem
    {
        // Reports the Android_GooglePlay purchasing system even though nothing in this class
        // contacts a store.
        get { return PurchasingSystem.Android_GooglePlay; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance should be loaded.
    /// </summary>
    /// <value><c>true</c> if this instance should be loaded; otherwise, <c>false</c>.</value>
    public bool ShouldLoadHandler
    {
        // Always true, so this handler is never skipped on that account.
        get { return true; }
    }
    
    private bool _isSetup = false;

    private Action _setup_succeededCallback;
    private Action<string> _setup_failedCallback;

    /// <summary>
    /// Setups the product store handler. This makes the IsAvailable property <c>true</c> and calls the succeeded
    /// callback after a delay of one second.
    /// </summary>
    public void Setup(Action succeededCallback, Action<string> failedCallback)
    {
        // Set before the delayed callback fires, so anything that checks IsAvailable during the
        // one-second wait already sees true.
        IsAvailable = true;

        // The success callback is scheduled through ActionUtils.CallDelayed with this instance
        // passed along. failedCallback is never used, so Setup cannot report failure.
        ActionUtils.CallDelayed(this, 1f, succeededCallback);
    }

    /// <summary>
    /// Teardown the product store handler. This makes the IsAvailable property <c>false</c>.
    /// </summary>
    public void Teardown()
    {
        // Only Teardown clears availability; calling Setup again sets it back to true.
        IsAvailable = false;
        // Cleared together with IsAvailable so the handler returns to its initial, not-set-up
        // state.
        _isSetup = false;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is available.
    /// </summary>
    /// <value><c>true</c> if is available; otherwise, <c>false</c>.</value>
    public bool IsAvailable { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this instance can make purchases.
    /// </summary>
    /// <value><c>true</c> if this instance can make purchases; otherwise, <c>false</c>.</value>
    public bool CanMakePurchases
    {
        get
        {
            // Constant and independent of IsAvailable, so purchases are reported as possible even
            // before Setup or after Teardown.
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can restore purchases.
    /// </summary>
    /// <value><c>true</c> if this instance can restore purchases; otherwise, <c>false</c>.</value>
    public bool CanRestorePurchases
    {
        get
        {
            // Constant like CanMakePurchases, so RestorePurchases below is always offered.
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can validate receipts.
    /// </summary>
    /// <value><c>true</c> if this instance can validate receipts; otherwise, <c>false</c>.</value>
    public bool CanValidateReceipts
    {
        get
        {
            // Constant; ValidateReceipt accepts every transaction.
            return true;
        }
    }

    private StoreProduct _purchase_StoreProduct;
    private Action<StoreProductPurchaseTransaction> _purchase_PurchaseResultCallback;
    
    /// <summary>
    /// Purchase the specified storeProduct and returns a failed result through the purchaseResultCallback.
    /// </summary>
    public void Purchase(StoreProduct storeProduct, Action<StoreProductPurchaseTransaction> purchaseResultCallback)
    {
        // Every purchase produces a Failed transaction with the fixed ID "123" and an empty
        // message, whatever product is passed.
        var transaction = new StoreProductPurchaseTransaction(storeProduct, "123", StoreProductPurchaseTransactionResult.Failed, string.Empty);
        // Runs synchronously with no delay, so the callback has already run by the time Purchase
        // returns.
        ActionUtils.TryCall(purchaseResultCallback, transaction);
    }

    /// <summary>
    /// Restores the purchases and sends product purchase transactions to be restored through the callback.
    /// </summary>
    public void RestorePurchases(StoreProduct[] storeProductsAvailableToRestore,
        Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback,
        Action<string> transactionsToRestoreNotLoadedCallback)
    {
        // Built fresh on each call; an empty input array yields an empty result array rather than
        // the not-loaded callback.
        var transactions = new System.Collections.Generic.List<StoreProductPurchaseTransaction>();
        // The input array must not be null, because its Length is read directly.
        for (int i = 0; i < storeProductsAvailableToRestore.Length; i++)
        {
            // Each offered product becomes a Successful transaction sharing the ID "123". For
            // example, three products give three Successful transactions all with ID "123".
            var transaction = new StoreProductPurchaseTransaction(storeProductsAvailableToRestore[i], "123", StoreProductPurchaseTransactionResult.Successful, string.Empty);
            transactions.Add(transaction);
        }

        // Delivered synchronously; transactionsToRestoreNotLoadedCallback is never called.
        ActionUtils.TryCall(transactionsToRestoreLoadedCallback, transactions.ToArray());
    }

    private StoreProduct[] _restorePurchases_StoreProductsAvailableToRestore;
    private Action<StoreProductPurchaseTransaction[]> _restorePurchases_transactionsToRestoreLoadedCallback;
    private Action<string> _restorePurchases_transactionsToRestoreNotLoadedCallback;
    
    private Action<StoreProduct[]> _loadProducts_storeProductsLoadedCallback;
    private Action<string> _loadProducts_storeProductsNotLoadedCallback;

    /// <summary>
    /// Loads the products from the local catalogue and informs about loaded products through the storeProductsLoadedCallback
    /// after a delay, regardless of the requested store product SKU's.
    /// </summary>
    public void LoadProducts(string[] productSKUs, Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback)
    {
        // The catalogue is built now, before the delay, so localized text comes from the language
        // active at call time, not when the callback runs.
        StoreProduct[] products = getProducts();
        // The three-second delay is fixed, and the closure holds the array built above.
        ActionUtils.CallDelayed(this, 3, () =>
        {
            // productSKUs plays no part in the result: every call returns all ten catalogue
            // entries, even for an empty or unknown SKU list.
            ActionUtils.TryCall(storeProductsLoadedCallback, products);
        });
    }

    private StoreProduct[] getProducts()
    {
        // Each entry takes its title and description from LocalizationManager by key, a price
        // string and a fixed code passed as the SMS pay code. A new array and new product objects
        // are created on every call.
        StoreProduct[] _products = new StoreProduct[]{
            new StoreProductLocal("zombitsucoindoubler", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_DESC"), "8", "30000839618201"),
            new StoreProductLocal("zombitsucoins1000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_DESC"), "2", "30000839618202"),
            new StoreProductLocal("zombitsucoins5500", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_DESC"), "8", "30000839618203"),
            new StoreProductLocal("zombitsucoins12000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_DESC"), "12", "30000839618204"),
            new StoreProductLocal("zombitsucoins50000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins50000_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins50000_DESC"), "30", "30000839618206"),
            new StoreProductLocal("zombitsugems50", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_DESC"), "2", "30000839618207"),
            new StoreProductLocal("zombitsugems150", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_DESC"), "4", "30000839618208"),
            new StoreProductLocal("zombitsugems300", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_DESC"), "6", "30000839618209"),
            new StoreProductLocal("zombitsugems600", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_DESC"), "10", "30000839618210"),
            new StoreProductLocal("zombitsugems1500", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems1500_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems1500_DESC"), "28", "30000839618211")
            };
        // Returns a new array each time, so callers can modify it without affecting later loads.
        return _products;
    }

    /// <summary>
    /// The text key representing the generic error message title, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_TitleErrorGeneric
    {
        // These keys are constant strings for the caller to resolve; this handler never returns an
        // empty string for any of them.
        get { return "PROMPT_STORE_GPIAB_ERROR_TITLE"; }
    }

    /// <summary>
    /// The text key representing the generic error message, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessageErrorGeneric
    {
        get { return "PROMPT_STORE_ERROR_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the store unavailable error message, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessageErrorStoreUnavailable
    {
        get { return "PROMPT_STORE_UNAVAILABLE_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the network unavailable error message, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessageErrorNetworkUnavailable
    {
        get { return "PROMPT_NETWORK_UNAVAILABLE_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the info message that purchases was restored, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessagePurchasesRestored
    {
        get { return "PROMPT_STORE_RESTORE_SUCCESS_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the info message that a purchase was successful and perhaps also verified, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessagePurchaseSuccesful
    {
        get { return "PROMPT_STORE_PURCHASE_SUCCESS_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the info message that a purchase failed, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessagePurchaseFailed
    {
        get { return "PROMPT_STORE_PURCHASE_FAIL_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the warning message that the parental lock is enabled, in the specific language of the platform made available by
    /// the product store or an empty string.
    /// </summary>
    public string TextKey_MessageParentalLockEnabled
    {
        get { return "PROMPT_STORE_PARENTAL_LOCKED_MESSAGE"; }
    }

    /// <summary>
    /// Marks the receipt of the transaction as successfully validated and sends the transaction back to the receiptValidationResultCallback.
    /// </summary>
    public void ValidateReceipt(StoreProductPurchaseTransaction transaction, int retryCount, Action<StoreProductPurchaseTransaction> receiptValidationResultCallback)
    {
        // Marks the transaction Successful with a retry count of 1 and an empty message, ignoring
        // the incoming retryCount and the transaction's current result.
        transaction.UpdateResultFromReceiptValidation(StoreProductPurchaseTransactionResult.Successful, 1, string.Empty);
        // Invoked directly and synchronously, so receiptValidationResultCallback must not be null.
        receiptValidationResultCallback(transaction);
    }
}
