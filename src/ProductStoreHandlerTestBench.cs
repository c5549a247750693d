/*
 * Simulates a store whose behaviour is driven entirely by public static flags, so tests or debug
 * tools can switch availability, parental lock, restore and receipt-validation outcomes and
 * purchase failures while the program runs. Setup resets every flag to a permissive default with a
 * one-second delay, so flags set before Setup are overwritten. Each operation logs what it is
 * about to do, then answers through ActionUtils.CallDelayed after SkynetTest_ProcessDelay seconds,
 * reading the outcome flags only when the delayed action runs. Because the flags are static, every
 * instance shares them, and they outlive Teardown.
 */
using ZensaLor;
using UnityEngine;
using System;

/// <summary>
/// A demo/test implementation that is handy for mocking various store responses without affecting real store(s).
/// </summary>
public class ProductStoreHandlerTestBench : IProductStoreHandler
{
    /// <summary>
    /// Holds no instance state; all simulated behaviour comes from the static flags.
    /// </summary>
    public ProductStoreHandlerTestBench()
    {
    }

    /// <summary>
    /// A flag indicating whether the store should be simulated unavailable or vice-versa.
    /// </summary>
    public static bool SkynetTest_IsAvailable { get; set; }

    /// <summary>
    /// A flag indicating whether the user has the parental lock enabled or disabled.
    /// </summary>
    public static bool SkynetTest_ParentalLockEnabled { get; set; }

    /// <summary>
    /// A flag indicating whether we should simulate the ability to validate receipts from the store.
    /// </summary>
    public static bool SkynetTest_CanValidateReceipts { get; set; }

    /// <summary>
    /// A flag indicating whether we should simulate the ability to restore purchases from the store.
    /// </summary>
    public static bool SkynetTest_CanRestorePurchases { get; set; }

    /// <summary>
    /// A flag indicating whether we should simulate failing restoration of products.
    /// </summary>
    public static bool SkynetTest_FailOnRestorePurchases { get; set; }

    /// <summary>
    /// A flag indicating whether we should simulate failing every purchase.
    /// </summary>
    public static bool SkynetTest_FailOnPurchases { get; set; }

    /// <summary>
    /// A flag indicating whether to fail receipt validation at Skynet.
    /// </summary>
    public static bool SkynetTest_FailOnReceiptValidation { get; set; }

    /// <summary>
    /// A flag indicating whether to fail receipt validation at Skynet and then have it fallback on the store for validation.
    /// </summary>
    public static bool SkynetTest_FallbackOnReceiptValidation { get; set; }

    /// <summary>
    /// The simulated processing delay in seconds, set to one second in Setup.
    /// </summary>
    public static float SkynetTest_ProcessDelay { get; set; }

    /// <summary>
    /// Implementations of this method should statically return the PurchasingSystem that the inheriting product store
    /// handler implementation serves.
    /// </summary>
    public PurchasingSystem PurchasingSystem
    {
        // Reports the TestBench purchasing system, which keeps this handler distinct from the real
        // store kinds.
        get { return PurchasingSystem.TestBench; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance should be loaded.
    /// </summary>
    /// <value><c>true</c> if this instance should be loaded; otherwise, <c>false</c>.</value>
    public bool ShouldLoadHandler
    {
        get { return true; }
    }
    
    /// <summary>
    /// Setups the product store handler with the test bench store. Resets the static flags to their default values and
    /// reports success after SkynetTest_ProcessDelay seconds.
    /// </summary>
    public void Setup(Action succeededCallback, Action<string> failedCallback)
    {
        // Defaults give an available store with no parental lock, working restore and validation,
        // and no forced failures. Tests must change flags after Setup for them to take effect.
        SkynetTest_IsAvailable = true;
        SkynetTest_ParentalLockEnabled = false;
        SkynetTest_CanRestorePurchases = true;
        SkynetTest_FailOnRestorePurchases = false;
        SkynetTest_CanValidateReceipts = true;
        SkynetTest_FailOnPurchases = false;
        SkynetTest_FailOnReceiptValidation = false;
        SkynetTest_FallbackOnReceiptValidation = false;
        // All later operations read this value when they are called, so changing it affects only
        // calls made afterwards.
        SkynetTest_ProcessDelay = 1f;
        Log.Debug(this, "Returning setup success in {0} seconds...", SkynetTest_ProcessDelay);
        // The delay is evaluated now, so a later change to SkynetTest_ProcessDelay does not move
        // this callback. failedCallback is never used.
        ActionUtils.CallDelayed(this, SkynetTest_ProcessDelay, succeededCallback);
    }

    /// <summary>
    /// Teardowns the product store handler and test bench store.
    /// </summary>
    public void Teardown()
    {
    }

    /// <summary>
    /// A value taken from the static flags, allowing for mocking a store being online or offline.
    /// </summary>
    public bool IsAvailable
    {
        // Read live on each access, so toggling SkynetTest_IsAvailable takes effect at once
        // without another Setup.
        get { return SkynetTest_IsAvailable; }
    }

    /// <summary>
    /// A value taken from the static flags, allowing for mocking the parental lock being enabled (store can't make purchases)
    /// or disabled (store can make purchases).
    /// </summary>
    public bool CanMakePurchases
    {
        // Inverted: enabling the simulated parental lock makes CanMakePurchases false.
        get { return !SkynetTest_ParentalLockEnabled; }
    }

    /// <summary>
    /// A value taken from the static flags, allowing for mocking whether the test bench should restore products when
    /// called upon (store can/can't restore).
    /// </summary>
    public bool CanRestorePurchases
    {
        get { return SkynetTest_CanRestorePurchases; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can validate receipts.
    /// </summary>
    /// <value><c>true</c> if this instance can validate receipts; otherwise, <c>false</c>.</value>
    public bool CanValidateReceipts
    {
        get { return SkynetTest_CanValidateReceipts; }
    }

    /// <summary>
    /// Simulates validating the receipt after a delay, according to the static flags.
    /// </summary>
    public void ValidateReceipt(StoreProductPurchaseTransaction transaction, int retryCount, Action<StoreProductPurchaseTransaction> receiptValidationResultCallback)
    {
        // The transaction and its StoreProduct must not be null, because the SKU is read for
        // logging before anything is scheduled.
        Log.Debug(this, "Validating receipt for product purchase of {0} in {1} seconds...", transaction.StoreProduct.SKU, SkynetTest_ProcessDelay);
        ActionUtils.CallDelayed(this, SkynetTest_ProcessDelay, ()=>
        {
            // Starts from the transaction's existing result, which is kept when neither flag is
            // set.
            var result = transaction.Result;
            // Forced failure takes precedence: with both flags set, the result is Failed and never
            // ReceiptVerificationFallback.
            if (SkynetTest_FailOnReceiptValidation)
            {
                result = StoreProductPurchaseTransactionResult.Failed;
            }
            else if (SkynetTest_FallbackOnReceiptValidation)
            {
                result = StoreProductPurchaseTransactionResult.ReceiptVerificationFallback;
            }

            // The message is replaced only on forced failure; otherwise the transaction keeps its
            // own message.
            var message = SkynetTest_FailOnReceiptValidation ?  "Receipt validation says no!" : transaction.Message;
            // On forced failure the caller's retryCount passes through unchanged, otherwise it
            // becomes 1. For example, retryCount 3 with failure on gives Failed, 3 and "Receipt
            // validation says no!"; with failure off it gives the original result, 1 and the
            // original message.
            retryCount = SkynetTest_FailOnReceiptValidation ? retryCount : 1;
            // The same transaction object is updated in place and then handed back.
            transaction.UpdateResultFromReceiptValidation(result, retryCount, message);
            ActionUtils.TryCall(receiptValidationResultCallback, transaction);
        });
    } 

    /// <summary>
    /// Purchase the specified storeProduct and returns a result (failure or success) through the purchaseResultCallback.
    /// </summary>
    public void Purchase(StoreProduct storeProduct, Action<StoreProductPurchaseTransaction> purchaseResultCallback)
    {
        Log.Debug(this, "Purchasing product {0} in {1} seconds...", storeProduct.SKU, SkynetTest_ProcessDelay);
        ActionUtils.CallDelayed(this, SkynetTest_ProcessDelay, ()=>
        {
            // The flag is read when the delay ends, so setting SkynetTest_FailOnPurchases during
            // the wait still changes the outcome.
            var result = SkynetTest_FailOnPurchases ? StoreProductPurchaseTransactionResult.Failed : StoreProductPurchaseTransactionResult.Successful;
            var message = SkynetTest_FailOnPurchases ? "Computer says no!" : string.Empty;
            // The transaction ID is a random int rendered as text. Unity's integer Random.Range
            // excludes the maximum, so Int32.MaxValue never appears, and IDs can repeat between
            // purchases.
            var transaction = new StoreProductPurchaseTransaction(storeProduct, UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString(), result, message);
            ActionUtils.TryCall(purchaseResultCallback, transaction);
        });
    }

    /// <summary>
    /// Restores the purchases and sends product purchase transactions to be restored through the callback, assigning each second successful and the every other as failed in a loop.
    /// </summary>
    public void RestorePurchases(StoreProduct[] storeProductsAvailableToRestore, Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback, Action<string> transactionsToRestoreNotLoadedCallback)
    {
        Log.Debug(this, "Restoring purchases in {0} seconds...", SkynetTest_ProcessDelay);
        ActionUtils.CallDelayed(this, SkynetTest_ProcessDelay, ()=>
        {
            // A forced restore failure reports only the message and produces no transactions at
            // all.
            if (SkynetTest_FailOnRestorePurchases)
            {
                ActionUtils.TryCall(transactionsToRestoreNotLoadedCallback, "Restore says no!!");
            }
            else
            {
                var transactions = new System.Collections.Generic.List<StoreProductPurchaseTransaction>();
                var transactionFailed = false;
                // Also serves as the transaction ID, so IDs are "0", "1", "2" in input order.
                var failStep = 0;
                foreach (var storeProductAvailableToRestore in storeProductsAvailableToRestore)
                {
                    // Results alternate starting with success. For example, three products give ID
                    // "0" Successful, "1" Failed with the explanatory message, and "2" Successful.
                    transactions.Add(new StoreProductPurchaseTransaction(storeProductAvailableToRestore, (failStep++).ToString(), transactionFailed ? StoreProductPurchaseTransactionResult.Failed : StoreProductPurchaseTransactionResult.Successful,  transactionFailed ? "Failed because every second transaction in the test bench is meant to fail :p" : string.Empty));
                    // Flipped after every product, so the pattern depends only on position, not on
                    // which product it is.
                    transactionFailed = !transactionFailed;
                }
                // An empty input array still goes to the loaded callback, as an empty array.
                ActionUtils.TryCall(transactionsToRestoreLoadedCallback, transactions.ToArray());
            }
        });
    }

    /// <summary>
    /// Loads the products from the Test Bench and informing about loaded products through the storeProductsLoadedCallback,
    /// keeping only products for which IsValid holds and logging the others.
    /// </summary>
    public void LoadProducts(string[] productSKUs, Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback) 
    {
        // productSKUs is read here and again in the delayed action, so the array should not be
        // changed while the load is pending.
        Log.Debug(this, "Loading products in {0} seconds from SKU's {1}...", SkynetTest_ProcessDelay, productSKUs.ToStringEx(false));
        ActionUtils.CallDelayed(this, SkynetTest_ProcessDelay, ()=>
        {
            // Capacity is the number of requested SKUs, the most that can be kept.
            System.Collections.Generic.List<StoreProduct> storeProductsFound = new System.Collections.Generic.List<StoreProduct>(productSKUs.Length);
            StoreProduct storeProductFound = null;
            foreach (var productSKU in productSKUs)
            {
                // Each SKU is used for both constructor arguments, and a new product is built per
                // SKU; duplicate SKUs therefore produce duplicate products.
                storeProductFound = new StoreProductTestBench(productSKU, productSKU);
                // Invalid products are only logged and dropped, so the result can be shorter than
                // the request.
                if (storeProductFound.IsValid)
                {
                    Log.Debug(this, "Found valid product SKU {0}", productSKU);
                    storeProductsFound.Add(storeProductFound);
                }
                else
                {
                    Log.Warning(this, "Unable to load invalid product SKU {0}", productSKU);
                }
            }
            // Always reports through the loaded callback, with an empty array when no SKU is
            // valid; storeProductsNotLoadedCallback is never called.
            ActionUtils.TryCall(storeProductsLoadedCallback, storeProductsFound.ToArray());
        });
    }

    /// <summary>
    /// The text key representing the generic error message title of the test bench.
    /// </summary>
    public string TextKey_TitleErrorGeneric
    {
        // The only text key that differs from the local handler's; all the others match.
        get { return "PROMPT_STORE_ITUNES_ERROR_TITLE"; }
    }

    /// <summary>
    /// The text key representing the generic error message of the test bench.
    /// </summary>
    public string TextKey_MessageErrorGeneric
    {
        get { return "PROMPT_STORE_ERROR_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the store unavailable error message of the test bench.
    /// </summary>
    public string TextKey_MessageErrorStoreUnavailable
    {
        get { return "PROMPT_STORE_UNAVAILABLE_MESSAGE"; }
    }

    /// <summary>
    /// The text key representing the network unavailable error message of the test bench.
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
}
