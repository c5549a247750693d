/// <summary>
/// The outcome of buying one store product, updated once its receipt is validated.
/// </summary>
public class StoreProductPurchaseTransaction
{
    public StoreProductPurchaseTransaction(StoreProduct storeProduct, string transactionId, StoreProductPurchaseTransactionResult result, string message)
    {
        StoreProduct = storeProduct;
        TransactionId = transactionId;
        Result = result;
        Message = message;
    }

    public StoreProduct StoreProduct { get; private set; }
    public string TransactionId { get; private set; }
    public StoreProductPurchaseTransactionResult Result { get; private set; }
    public string Message { get; private set; }
    /// <summary>
    /// Zero until a validation result is applied, then the retry count passed with it.
    /// </summary>
    public int ReceiptValidationRetryCount { get; private set; }

    public bool IsSuccessful
    {
        // Any result other than Failed counts as successful.
        get { return Result != StoreProductPurchaseTransactionResult.Failed; }
    }

    /// <summary>
    /// Replaces the result and message and keeps the product and transaction id.
    /// </summary>
    public void UpdateResultFromReceiptValidation(StoreProductPurchaseTransactionResult result, int retryCount, string message)
    {
        Result = result;
        ReceiptValidationRetryCount = retryCount;
        Message = message;
    }
}
