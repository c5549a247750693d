/*
 * Wraps the SMS purchase manager singleton behind the store-handler contract. Setup subscribes to
 * the manager's init event and calls Init, and the handler becomes available only when that event
 * fires. Purchase stores the product and result callback in fields, subscribes to the success and
 * fail events, and sends the product's pay code to Buy. Whichever event fires first builds a
 * transaction, detaches both handlers, clears the fields and passes the result on. Products are
 * built locally from localized text rather than fetched, and receipt validation always reports
 * success at once; Setup must run before Purchase because it assigns purchaseManager.
 */
using System;
using ZensaLor;
using UnityEngine;


/// <summary>
/// Only one pending purchase is held at a time in the _purchase_ fields, so a second Purchase
/// before the first reports overwrites the stored product and callback.
/// </summary>
public class ChinaMobileSMSStoreHandler : IProductStoreHandler
{
	
	private bool _isSetup;
	private Action _setup_succeededCallback;
	private Action<string> _setup_failedCallback;
	private StoreProduct _purchase_StoreProduct;
	private Action<StoreProductPurchaseTransaction> _purchase_PurchaseResultCallback;
	private Action<StoreProductPurchaseTransaction[]> _restorePurchases_transactionsToRestoreLoadedCallback;
	private Action<string> _restorePurchases_transactionsToRestoreNotLoadedCallback;
	private StoreProduct[] _restorePurchases_StoreProductsAvailableToRestore;
	private Action<StoreProduct[]> _loadProducts_storeProductsLoadedCallback;
	private Action<string> _loadProducts_storeProductsNotLoadedCallback;


	// ChinaMobile purchasemanager singleton
	ChinaMobileSMSPurchaseManager purchaseManager;

	#region IProductStoreHandler
	
	
	public PurchasingSystem PurchasingSystem
	{
		get { return PurchasingSystem.Android_GooglePlay; }
	}
	
	
	public bool ShouldLoadHandler
	{
		get { return true; }
	}
	
	
	
	
	public void Setup ( Action succeededCallback, Action<string> failedCallback )
	{
		// Cleared first so the handler reads unavailable until OnInitSMSSuccess runs.
		IsAvailable = false;
		
		_setup_succeededCallback = succeededCallback;
		_setup_failedCallback = failedCallback;
		
		// ChinaMobile purchase manager singleton
		purchaseManager = ChinaMobileSMSPurchaseManager.instance;
		
		// Subscribed before Init so a success raised while Init is still running is not missed.
		purchaseManager.InitSuccessEvent += OnInitSMSSuccess;
		
		purchaseManager.Init( "YOUR_APP_ID", "YOUR_APP_KEY" );
	}
	
	public void OnInitSMSSuccess(object o, System.EventArgs e)
	{
		// The handler removes itself so a later init event does not run the success callback
		// again; IsAvailable is set before the callback so the caller already sees the handler as
		// ready.
		purchaseManager.InitSuccessEvent -= OnInitSMSSuccess;
		IsAvailable = true;
		ActionUtils.TryCall(_setup_succeededCallback);
	}
	
	public void Teardown()
	{
		// Only the flags are reset; purchaseManager and any event subscriptions are left as they
		// are.
		IsAvailable = false;
		_isSetup = false;
	}
	
	
	/// <summary>
	/// The private setter means only Setup, OnInitSMSSuccess and Teardown change availability.
	/// </summary>
	public bool IsAvailable { get; private set; }
	public bool CanMakePurchases { get { return true; } }
	/// <summary>
	/// False here matches RestorePurchases, whose body does nothing.
	/// </summary>
	public bool CanRestorePurchases { get { return false; } }
	public bool CanValidateReceipts { get { return false; } }
	
	public void Purchase ( StoreProduct storeProduct, Action<StoreProductPurchaseTransaction> purchaseResultCallback )
	{
		// Handlers are attached for each purchase and removed in Purchase_CleanupAndCallback, so
		// they are live only while a purchase is pending.
		purchaseManager.PurchaseSuccessEvent += OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent += OnPurchaseFail;
		
		_purchase_StoreProduct = storeProduct;
		_purchase_PurchaseResultCallback = purchaseResultCallback;
		
		// Only a StoreProductLocal carries an smsPayCode, so any other StoreProduct is never
		// passed to Buy.
		StoreProductLocal product = storeProduct as StoreProductLocal;
		if(product != null)
		{
			purchaseManager.Buy(product.smsPayCode);
		}
	}
	
	public void OnPurchaseSuccess(object o, System.EventArgs e)
	{
		// The transaction is built from the stored product and the result alone; both string
		// fields are empty because nothing is read from the event args.
		Purchase_CleanupAndCallback( new StoreProductPurchaseTransaction( _purchase_StoreProduct, string.Empty, StoreProductPurchaseTransactionResult.Successful, string.Empty ) );
	}
	public void OnPurchaseFail(object o, System.EventArgs e)
	{
		Purchase_CleanupAndCallback( new StoreProductPurchaseTransaction( _purchase_StoreProduct, string.Empty, StoreProductPurchaseTransactionResult.Failed, string.Empty ) );
	}
	
	/// <summary>
	/// Both outcomes share this path, so detaching both handlers here means whichever of success or
	/// fail fires first ends the purchase.
	/// </summary>
	private void Purchase_CleanupAndCallback ( StoreProductPurchaseTransaction transaction )
	{
		Log.Debug( this, "Purchase_CleanupAndCallback()" );
		
		purchaseManager.PurchaseSuccessEvent -= OnPurchaseSuccess;
		purchaseManager.PurchaseFailEvent -= OnPurchaseFail;
		
		_purchase_StoreProduct = null;
		// The callback is copied and the field cleared before calling it, so a new Purchase
		// started inside the callback keeps its own stored callback instead of having it wiped
		// afterwards.
		Action<StoreProductPurchaseTransaction> cachedCallback = _purchase_PurchaseResultCallback;
		_purchase_PurchaseResultCallback = null;
		ActionUtils.TryCall( cachedCallback, transaction );
	}
	
	
	// can't restore in cmsc
	public void RestorePurchases ( StoreProduct[] storeProductsAvailableToRestore, Action<StoreProductPurchaseTransaction[]> transactionsToRestoreLoadedCallback, Action<string> transactionsToRestoreNotLoadedCallback )
	{
	}
	
	
	/// <summary>
	/// productSKUs is ignored and the full local list is always delivered;
	/// storeProductsNotLoadedCallback is never called.
	/// </summary>
	public void LoadProducts ( string[] productSKUs, Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback )
	{
		// no loading, in cmsc we define products within scripts
		StoreProduct[] products = getProducts();
		// Delivered through CallDelayed with 0.1 seconds instead of directly, so the callback runs
		// after LoadProducts has returned.
		ActionUtils.CallDelayed( this, 0.1f, ()=> {
			ActionUtils.TryCall<StoreProduct[]>(storeProductsLoadedCallback, products); // define products
		});
	}
	
	
	/// <summary>
	/// Builds ten StoreProductLocal entries, each from an id, a name and a description looked up in
	/// LocalizationManager, a numeric string and the pay code that Purchase later hands to Buy.
	/// This runs on every LoadProducts call, so the texts follow the localization current at that
	/// moment. The array size must match the assignments, or the extra slots stay null.
	/// </summary>
	private StoreProduct[] getProducts()
	{
		// define products here
		StoreProduct[]  products = new StoreProduct[10];
		products[0] = new StoreProductLocal("zombitsucoindoubler", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoinDoubler_DESC"),
					   "8", "YOUR_PAYCODE_01");
		products[1] = new StoreProductLocal("zombitsucoins1000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins1000_DESC"),
					   "2", "YOUR_PAYCODE_02");
		products[2] = new StoreProductLocal("zombitsucoins5500", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins5500_DESC"),
					   "8", "YOUR_PAYCODE_03");
		products[3] = new StoreProductLocal("zombitsucoins12000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins12000_DESC"),
					   "12", "YOUR_PAYCODE_04");
		products[4] = new StoreProductLocal("zombitsucoins50000", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins50000_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuCoins50000_DESC"),
					   "30", "YOUR_PAYCODE_06");
		products[5] = new StoreProductLocal("zombitsugems50", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems50_DESC"),
					   "2", "YOUR_PAYCODE_07");
		products[6] = new StoreProductLocal("zombitsugems150", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems150_DESC"),
					   "4", "YOUR_PAYCODE_08");
		products[7] = new StoreProductLocal("zombitsugems300", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems300_DESC"),
					   "6", "YOUR_PAYCODE_09");
		products[8] = new StoreProductLocal("zombitsugems600", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems600_DESC"),
					   "10", "YOUR_PAYCODE_10");
		products[9] = new StoreProductLocal("zombitsugems1500", SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems1500_NAME"),
					   SingletonMonoBehaviour<LocalizationManager>.instance.Get("zombitsuGems1500_DESC"),
					   "28", "YOUR_PAYCODE_11");
		return products; // define products return
	}
	
	
	/// <summary>
	/// These fixed text keys are handed to callers for localized prompts; nothing is looked up
	/// here.
	/// </summary>
	public string TextKey_TitleErrorGeneric { get { return "PROMPT_STORE_GPIAB_ERROR_TITLE"; } }
	public string TextKey_MessageErrorGeneric { get { return "PROMPT_STORE_ERROR_MESSAGE"; } }
	public string TextKey_MessageErrorStoreUnavailable { get { return "PROMPT_STORE_UNAVAILABLE_MESSAGE"; } }
	public string TextKey_MessageErrorNetworkUnavailable { get { return "PROMPT_NETWORK_UNAVAILABLE_MESSAGE"; } }
	public string TextKey_MessagePurchasesRestored { get { return "PROMPT_STORE_RESTORE_SUCCESS_MESSAGE"; } }
	public string TextKey_MessagePurchaseSuccesful { get { return "PROMPT_STORE_PURCHASE_SUCCESS_MESSAGE"; } }
	public string TextKey_MessagePurchaseFailed { get { return "PROMPT_STORE_PURCHASE_FAIL_MESSAGE"; } }
	public string TextKey_MessageParentalLockEnabled { get { return "PROMPT_STORE_PARENTAL_LOCKED_MESSAGE"; } }
	
	
	/// <summary>
	/// Every transaction is marked Successful without any check, and the callback runs
	/// synchronously before this method returns; retryCount is not used.
	/// </summary>
	public void ValidateReceipt ( StoreProductPurchaseTransaction transaction, int retryCount, Action<StoreProductPurchaseTransaction> receiptValidationResultCallback )
	{
		// no validation of receipts for cmsc
		transaction.UpdateResultFromReceiptValidation( StoreProductPurchaseTransactionResult.Successful, 1, string.Empty );
		receiptValidationResultCallback( transaction );
	}
	
	#endregion
	
}
