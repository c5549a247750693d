public enum StoreProductPurchaseTransactionResult
{
    Successful,
    Failed,
    /// <summary>
    /// Receipt validation could not decide, so the store's own answer stands.
    /// </summary>
    ReceiptVerificationFallback
}
