/*
 * Adapts ChinaEGamePayPuechaseManager to the IProductStoreHandler interface that the store code
 * expects. Setup initializes the manager and reports success after a short delay. Purchase
 * subscribes to the manager's success and fail events for one purchase, and
 * Purchase_CleanupAndCallback unsubscribes and hands the result to the caller. Products come from
 * a fixed local list rather than a store query, restoring is not supported, and receipt validation
 * always reports success.
 */
using UnityEngine;
using System;

public class ChinaEGamePayStoreHandle : IProductStoreHandler {

	#region Main Logic Properties
	bool _isSetup = false;
	Action _setup_succeededCallback;
	Action<string> _setup_failedCallback;

	StoreProduct _purchase_StoreProduct;
	Action<StoreProductPurchaseTransaction> _purchase_PurchaseResultCallback;

	Action<StoreProductPurchaseTransaction[]> _restorePurchases_transactionsToRestoreLoadedCallback;
	Action<string> _restorePurchases_transactionsToRestoreNotLoadedCallback;
	StoreProduct[] _restorePurchases_StoreProductsAvailableToRestore;

	Action<StoreProduct[]> _loadProducts_storeProductsLoadedCallback;
	Action<string> _loadProducts_storeProductsNotLoadedCallback;
	ChinaEGamePayPuechaseManager purchaseManager;
	#endregion

	#region IProductStoreHandler implementation

	public PurchasingSystem PurchasingSystem {
		get {
			// Reports the Android_GooglePlay system value.
			return global::PurchasingSystem.Android_GooglePlay;
		}
	}

	public bool ShouldLoadHandler {
		get {
			return true;
		}
	}
	
	public void Setup (Action succeededCallback, Action<string> failedCallback)
	{
		// IsAvailable stays true from Setup until Teardown.
		this.IsAvailable = true;
		
		_setup_succeededCallback = succeededCallback;
		_setup_failedCallback = failedCallback;
		purchaseManager = ChinaEGamePayPuechaseManager.instance;
		purchaseManager.Init();

		// The success callback fires 0.1 seconds later rather than synchronously.
		ZensaLor.ActionUtils.CallDelayed(this, 0.1f, succeededCallback);
	}
	
	public void Teardown ()
	{
		purchaseManager.UnInit ();
		this.IsAvailable = false;
		_isSetup = false;
	}
	
	public bool IsAvailable {
		get;
		private set;
	}
	
	public bool CanMakePurchases {
		get {
			return true;
		}
	}
	
	public bool CanRestorePurchases {
		get {
			return false;
		}
	}
	
	public bool CanValidateReceipts {
		get {
			return false;
		}
	}
	
	public void Purchase (StoreProduct storeProduct, Action<StoreProductPurchaseTransaction> purchaseResultCallback)
	{
		// The handlers are added for each purchase and removed in Purchase_CleanupAndCallback, so
		// a reply reaches only the pending purchase.
		purchaseManager.PurchaseSuccessEvent += OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent += OnPurchaseFail;
		
		_purchase_StoreProduct = storeProduct;
		_purchase_PurchaseResultCallback = purchaseResultCallback;

		// Only StoreProductLocal items carry an SMS pay code, so only they start a payment.
		StoreProductLocal s = storeProduct as StoreProductLocal;
		if(s != null)
			purchaseManager.Buy(s.smsPayCode, s.Description);
	}

	public void OnPurchaseSuccess(object o, System.EventArgs e)
	{
		// The transaction carries the pending product with empty identifier strings; only the
		// result field differs from the failure path.
		this.Purchase_CleanupAndCallback(new StoreProductPurchaseTransaction(_purchase_StoreProduct, string.Empty, StoreProductPurchaseTransactionResult.Successful, string.Empty));
	}

	public void OnPurchaseFail(object o, System.EventArgs e)
	{
		this.Purchase_CleanupAndCallback(new StoreProductPurchaseTransaction(_purchase_StoreProduct, string.Empty, StoreProductPurchaseTransactionResult.Failed, string.Empty));
	}
	void Purchase_CleanupAndCallback (StoreProductPurchaseTransaction transaction)
	{
		Log.Debug(this, "Purchase_CleanupAndCallback()");

		// Unsubscribing first keeps a later native reply from finishing this purchase a second
		// time.
		purchaseManager.PurchaseSuccessEvent -= OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent -= OnPurchaseFail;
		
		_purchase_StoreProduct = null;
		// The callback is taken and the field cleared before the call, so a callback that starts
		// another purchase keeps its own new callback.
		var callback = _purchase_PurchaseResultCallback;
		_purchase_PurchaseResultCallback = null;
		
		ZensaLor.ActionUtils.TryCall(callback, transaction);
	}
	
	public void RestorePurchases (StoreProduct[] storeProductsAvailableToRestore, Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback, Action<string> transactionsToRestoreNotLoadedCallback)
	{
	}
	
	/// <summary>
	/// The requested SKUs are ignored; the callback always receives the same eight products, 0.1
	/// seconds later.
	/// </summary>
	public void LoadProducts (string[] productSKUs, Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback)
	{
		var products = getProducts();
		ZensaLor.ActionUtils.CallDelayed(this, 0.1f, () => ZensaLor.ActionUtils.TryCall(storeProductsLoadedCallback, products));
	}

	StoreProduct[] getProducts ()
	{
		// Each entry takes its name and description from LocalizationManager by key; the other
		// string arguments are passed as given.
		StoreProduct[] products = new StoreProduct[8];

		products[0] = new StoreProductLocal("zombitsucoindoubler", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_DESC"), "8", "5032143");
		products[1] = new StoreProductLocal("zombitsucoins1000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_DESC"), "2", "5032144");
		products[2] = new StoreProductLocal("zombitsucoins5500", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_DESC"), "8", "5032145");
		products[3] = new StoreProductLocal("zombitsucoins12000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_DESC"), "12", "5032146");
		products[4] = new StoreProductLocal("zombitsugems50", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_DESC"), "2", "5032147");
		products[5] = new StoreProductLocal("zombitsugems150", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_DESC"), "4", "5032148");
		products[6] = new StoreProductLocal("zombitsugems300", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_DESC"), "6", "5032149");
		products[7] = new StoreProductLocal("zombitsugems600", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_NAME"), SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_DESC"), "10", "5032150");
		return products;
	}

	/// <summary>
	/// The TextKey properties return localization keys for the store's prompt texts.
	/// </summary>
	public string TextKey_TitleErrorGeneric {
		get {
			return "PROMPT_STORE_GPIAB_ERROR_TITLE";
		}
	}
	
	public string TextKey_MessageErrorGeneric {
		get {
			return "PROMPT_STORE_ERROR_MESSAGE";
		}
	}

	public string TextKey_MessageErrorStoreUnavailable {
		get {
			return "PROMPT_STORE_UNAVAILABLE_MESSAGE";
		}
	}

	public string TextKey_MessageErrorNetworkUnavailable {
		get {
			return "PROMPT_NETWORK_UNAVAILABLE_MESSAGE";
		}
	}

	public string TextKey_MessagePurchasesRestored {
		get {
			return "PROMPT_STORE_RESTORE_SUCCESS_MESSAGE";
		}
	}

	public string TextKey_MessagePurchaseSuccesful {
		get {
			return "PROMPT_STORE_PURCHASE_SUCCESS_MESSAGE";
		}
	}

	public string TextKey_MessagePurchaseFailed {
		get {
			return "PROMPT_STORE_PURCHASE_FAIL_MESSAGE";
		}
	}

	public string TextKey_MessageParentalLockEnabled {
		get {
			return "PROMPT_STORE_PARENTAL_LOCKED_MESSAGE";
		}
	}

	public void ValidateReceipt (StoreProductPurchaseTransaction transaction, int retryCount, Action<StoreProductPurchaseTransaction> receiptValidationResultCallback)
	{
		// Marks the transaction successful at once and calls back synchronously, without examining
		// any receipt.
		transaction.UpdateResultFromReceiptValidation(StoreProductPurchaseTransactionResult.Successful, 1, string.Empty);
		receiptValidationResultCallback(transaction);
	}
	#endregion
}
