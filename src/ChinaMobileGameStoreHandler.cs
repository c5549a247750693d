/*
 * Connects the store-handler interface to ChinaMobileGamePuechaseManager. Setup initialises
 * billing and reports success after a short delay, LoadProducts hands back a fixed local
 * catalogue, and Purchase sends the product's smsPayCode to the manager's Buy. Each purchase
 * subscribes to the manager's success and fail events, stores the product and result callback, and
 * waits. The first event goes through Purchase_CleanupAndCallback, which unsubscribes, clears the
 * stored state and reports a transaction. Teardown shuts billing down through UnInit, restoring is
 * a no-op, and receipt validation always succeeds.
 */
using UnityEngine;
using ZensaLor;


public class ChinaMobileGameStoreHandler : IProductStoreHandler
{
	private bool _isSetup;
	private System.Action _setup_succeededCallback;
	private System.Action<string> _setup_failedCallback;
	private StoreProduct _purchase_StoreProduct;
	private System.Action<StoreProductPurchaseTransaction> _purchase_PurchaseResultCallback;
	private System.Action<StoreProductPurchaseTransaction[]> _restorePurchases_transactionsToRestoreLoadedCallback;
	private System.Action<string> _restorePurchases_transactionsToRestoreNotLoadedCallback;
	private StoreProduct[] _restorePurchases_StoreProductsAvailableToRestore;
	private System.Action<StoreProduct[]> _loadProducts_storeProductsLoadedCallback;
	private System.Action<string> _loadProducts_storeProductsNotLoadedCallback;

	private ChinaMobileGamePuechaseManager purchaseManager;

	public PurchasingSystem PurchasingSystem { get { return PurchasingSystem.Android_GooglePlay; } }
	public bool ShouldLoadHandler {get{return true;}}

	/// <summary>
	/// Has to run first, since purchaseManager is assigned only here and both Purchase and Teardown
	/// use it; succeededCallback is always scheduled 0.1 seconds later.
	/// </summary>
	public void Setup ( System.Action succeededCallback, System.Action<string> failedCallback )
	{
		IsAvailable = true;
			_setup_succeededCallback = succeededCallback;
			_setup_failedCallback = failedCallback;

		purchaseManager = ChinaMobileGamePuechaseManager.instance;
		purchaseManager.Init();

		ActionUtils.CallDelayed ( this, 0.1f, succeededCallback );
	}
	public void Teardown ()
	{
		// UnInit calls the billing library's Exit before the handler marks itself unavailable.
		purchaseManager.UnInit();
		IsAvailable = false;
		_isSetup = false;
	}
	
	public bool IsAvailable { get; private set; }
	public bool CanMakePurchases { get {return true; } }
	public bool CanRestorePurchases { get { return false; } }
	public bool CanValidateReceipts { get{ return false; } }
	
	/// <summary>
	/// A single pending purchase is tracked; calling again before the manager raises an event
	/// replaces the stored product and callback.
	/// </summary>
	public void Purchase ( StoreProduct storeProduct, System.Action<StoreProductPurchaseTransaction> purchaseResultCallback )
	{
		// Listening is limited to the lifetime of one purchase, because these subscriptions are
		// dropped again in Purchase_CleanupAndCallback.
		purchaseManager.PurchaseSuccessEvent += OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent += OnPurchaseFail;

		_purchase_StoreProduct = storeProduct;
		_purchase_PurchaseResultCallback = purchaseResultCallback;

		// Any other StoreProduct type sends nothing to the manager, and the stored callback then
		// waits for whatever event the manager raises next.
		var storeProductLocal = storeProduct as StoreProductLocal;
		if ( storeProductLocal != null )
		{
			// The manager skips billing when this code's activate flag is already set; in that
			// case no event follows and the result callback is not called.
			purchaseManager.Buy(storeProductLocal.smsPayCode);
		}
	}

	/// <summary>
	/// The manager raises its events with EventArgs.Empty, so only which event fired matters.
	/// </summary>
	public void OnPurchaseSuccess(object o, System.EventArgs e)
	{
		Purchase_CleanupAndCallback( new StoreProductPurchaseTransaction(_purchase_StoreProduct, string.Empty,  StoreProductPurchaseTransactionResult.Successful, string.Empty) );
	}

	public void OnPurchaseFail(object o, System.EventArgs e)
	{
		Purchase_CleanupAndCallback( new StoreProductPurchaseTransaction(_purchase_StoreProduct,string.Empty, StoreProductPurchaseTransactionResult.Failed, string.Empty) );
	}

	/// <summary>
	/// Removing both subscriptions first stops a further manager event from reporting the same
	/// purchase again.
	/// </summary>
	private void Purchase_CleanupAndCallback ( StoreProductPurchaseTransaction transaction )
	{
		Log.Debug ( this, "Purchase_CleanupAndCallback()" );
		purchaseManager.PurchaseSuccessEvent -= OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent -= OnPurchaseFail;
		_purchase_StoreProduct = null;
		// Clearing the field before invoking lets the callback start a new purchase without its
		// freshly stored callback being wiped afterwards.
		var cb = _purchase_PurchaseResultCallback;
		_purchase_PurchaseResultCallback = null;
		cb.TryCall ( transaction );
	}

	/// <summary>
	/// There is no restore flow: neither callback is invoked, consistent with CanRestorePurchases
	/// returning false.
	/// </summary>
	public void RestorePurchases ( StoreProduct[] storeProductsAvailableToRestore, System.Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback, System.Action<string> transactionsToRestoreNotLoadedCallback )
	{
		
	}
	
	/// <summary>
	/// Ignores the requested SKUs and never calls the failure callback; the whole catalogue arrives
	/// through storeProductsLoadedCallback after 0.1 seconds.
	/// </summary>
	public void LoadProducts ( string[] productSKUs, System.Action<StoreProduct[]> storeProductsLoadedCallback, System.Action<string> storeProductsNotLoadedCallback )
	{
		StoreProduct[] storeProducts = getProducts();

		System.Action loadProducts_DelayCallback = () => {storeProductsLoadedCallback.TryCall(storeProducts);};
		ActionUtils.CallDelayed ( this, 0.1f, loadProducts_DelayCallback );
	}

	/// <summary>
	/// Creates the catalogue afresh on each call, looking up names and descriptions through
	/// LocalizationManager at that moment; each entry also holds a price string, for example "0.1"
	/// or "20", and a three-digit code string.
	/// </summary>
	private StoreProduct[] getProducts()
	{
		StoreProduct[] storeProducts = new StoreProduct[]{
			new StoreProductLocal ( "zombitsucoindoubler", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoinDoubler_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoinDoubler_DESC" ), "8", "001" ),
			new StoreProductLocal ( "zombitsucoins10", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins10_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins10_DESC" ), "0.1", "002" ),
			new StoreProductLocal ( "zombitsucoins1000", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins1000_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins1000_DESC" ), "2", "003" ),
			new StoreProductLocal ( "zombitsucoins5500", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins5500_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins5500_DESC" ), "8", "004" ),
			new StoreProductLocal ( "zombitsucoins12000", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins12000_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins12000_DESC" ), "12", "005" ),
			new StoreProductLocal ( "zombitsucoins25000", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins25000_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuCoins25000_DESC" ), "20", "006" ),
			new StoreProductLocal ( "zombitsugems50", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems50_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems50_DESC" ), "2", "007" ),
			new StoreProductLocal ( "zombitsugems150", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems150_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems150_DESC" ), "4", "008" ),
			new StoreProductLocal ( "zombitsugems300", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems300_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems300_DESC" ), "6", "009" ),
			new StoreProductLocal ( "zombitsugems600", SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems600_NAME" ), SingletonMonoBehaviour<LocalizationManager>.instance.Get ( "zombitsuGems600_DESC" ), "10", "010" ),
		};
		return storeProducts;
	}
	
	public string TextKey_TitleErrorGeneric { get { return "PROMPT_STORE_GPIAB_ERROR_TITLE"; } }
	public string TextKey_MessageErrorGeneric { get { return "PROMPT_STORE_ERROR_MESSAGE"; } }
	public string TextKey_MessageErrorStoreUnavailable { get { return "PROMPT_STORE_UNAVAILABLE_MESSAGE"; } }
	public string TextKey_MessageErrorNetworkUnavailable { get { return "PROMPT_NETWORK_UNAVAILABLE_MESSAGE"; } }
	public string TextKey_MessagePurchasesRestored { get{ return "PROMPT_STORE_RESTORE_SUCCESS_MESSAGE"; } }
	public string TextKey_MessagePurchaseSuccesful { get{ return "PROMPT_STORE_PURCHASE_SUCCESS_MESSAGE"; } }
	public string TextKey_MessagePurchaseFailed { get{ return "PROMPT_STORE_PURCHASE_FAIL_MESSAGE"; } }
	public string TextKey_MessageParentalLockEnabled { get { return "PROMPT_STORE_PARENTAL_LOCKED_MESSAGE"; } }

	/// <summary>
	/// Reports the transaction as successful at once and invokes the callback directly, so that
	/// callback must not be null.
	/// </summary>
	public void ValidateReceipt(StoreProductPurchaseTransaction transaction, int retryCount, System.Action<StoreProductPurchaseTransaction> receiptValidationResultCallback)
	{
		transaction.UpdateResultFromReceiptValidation( StoreProductPurchaseTransactionResult.Successful , 1, string.Empty );
		receiptValidationResultCallback.Invoke(transaction);
	}	


}
