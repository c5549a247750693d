/*
 * Every operation answers through callbacks rather than return values. Setup answers with success
 * or a failure string. LoadProducts answers with the products found for the SKUs or a failure
 * string. Purchase answers with one transaction, and RestorePurchases with the transactions to
 * restore from the products offered. ValidateReceipt takes a retry count and answers with the
 * transaction after validation. Teardown ends what Setup began.
 */
using System;

/// <summary>
/// One store channel: set up, load products, buy, restore and validate receipts, and the text keys
/// of its prompts.
/// </summary>
public interface IProductStoreHandler
{
    /// <summary>
    /// The PurchasingSystem value this handler serves, TestBench or Android_GooglePlay.
    /// </summary>
    PurchasingSystem PurchasingSystem { get; }
    bool ShouldLoadHandler { get; }
    bool IsAvailable { get; }
    bool CanMakePurchases { get; }
    bool CanRestorePurchases { get; }
    bool CanValidateReceipts { get; }

    void Setup(Action succeededCallback, Action<string> failedCallback);
    void Teardown();
    void Purchase(StoreProduct storeProduct, Action<StoreProductPurchaseTransaction> purchaseResultCallback);
    void RestorePurchases(StoreProduct[] storeProductsAvailableToRestore, Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback, Action<string> transactionsToRestoreNotLoadedCallback);
    void LoadProducts(string[] productSKUs, Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback);
    void ValidateReceipt(StoreProductPurchaseTransaction transaction, int retryCount, Action<StoreProductPurchaseTransaction> receiptValidationResultCallback);

    string TextKey_TitleErrorGeneric { get; }
    string TextKey_MessageErrorGeneric { get; }
    string TextKey_MessageErrorStoreUnavailable { get; }
    string TextKey_MessageErrorNetworkUnavailable { get; }
    string TextKey_MessagePurchasesRestored { get; }
    string TextKey_MessagePurchaseSuccesful { get; }
    string TextKey_MessagePurchaseFailed { get; }
    string TextKey_MessageParentalLockEnabled { get; }
}
