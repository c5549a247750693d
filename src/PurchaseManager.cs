using System;
using System.Linq;
using UnityEngine;
using ZensaLor;

/// <summary>
/// The player's currencies and items, kept in settings, and purchases through the store channel
/// that the STORE_HANDLER setting names. Creates the item catalogue at start-up.
/// </summary>
public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>, ISkynetManager {
	
	#region Events
	/// <summary>
	/// Raised with the ItemType or StoreProduct tried and whether it was bought.
	/// </summary>
	public static Action<object, bool> OnTryPurchase;
	#endregion
	
	#region Fields
	public TextAsset _itemTypeData;
	public string _defaultStoreHandler = "ChinaEGamePayStoreHandle";
	
	private ItemTypeDataStore _itemTypeDataStore;
	private IProductStoreHandler _storeHandler;
	private StoreProduct[] _storeProducts;
	private Action<bool> _storeProductPurchaseCallback;
	#endregion
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	#region Properties
	/// <summary>
	/// True while a store purchase is under way.
	/// </summary>
	public bool IsProcessing { get; private set; }
	
	public bool IsBackgroundLoadingProducts { get; private set; }
	
	public IProductStoreHandler StoreHandler {
		get { return _storeHandler; }
	}
	#endregion
	
	#region Unity Callbacks
	protected override void Awake() {
		base.Awake();
		_itemTypeDataStore = new ItemTypeDataStore();
		_itemTypeDataStore.Rebuild(_itemTypeData != null ? _itemTypeData : (TextAsset)Resources.Load("itemTypeData", typeof(TextAsset)));
		// The store channel is chosen by a setting, so it is set up once the settings are known.
		SettingsUpdateManager.OnSettingsUpdated += SetupStoreHandler;
		SettingsUpdateManager.OnSettingsNotUpdated += SetupStoreHandler;
	}
	#endregion
	
	#region Store Handler
	/// <summary>
	/// The handler the STORE_HANDLER setting names: on the device one of the billing channels; in the
	/// editor the test bench, unless the setting names the local store. A later settings update
	/// naming another one replaces it.
	/// </summary>
	private void SetupStoreHandler() {
		string handlerName = SettingsManager.GetString("STORE_HANDLER", _defaultStoreHandler);
		if(Application.isEditor && handlerName != typeof(ProductStoreHandlerLocal).Name) {
			handlerName = typeof(ProductStoreHandlerTestBench).Name;
		}
		if(_storeHandler != null) {
			if(_storeHandler.GetType().Name == handlerName) {
				return;
			}
			_storeHandler.Teardown();
			_storeProducts = null;
		}
		_storeHandler = SkynetConfigurationAndroid.GetProductStoreHandlers().FirstOrDefault(handler => handler.GetType().Name == handlerName && handler.ShouldLoadHandler);
		if(_storeHandler == null) {
			Log.Error(this, "No store handler named {0}", handlerName);
			return;
		}
		Log.Debug(this, "Setting up store handler {0}", handlerName);
		_storeHandler.Setup(() => Log.Debug(this, "Store handler {0} is set up", handlerName),
			error => Log.Error(this, "Store handler {0} failed to set up: {1}", handlerName, error));
	}
	#endregion
	
	#region Balances and Items
	private static string CurrencyKey(CurrencyType currencyType) {
		return "CURRENCY_" + currencyType.ToString().ToUpper();
	}
	
	private static string ItemKey(ItemType itemType) {
		return "ITEM_" + itemType.ToString().ToUpper();
	}
	
	public int GetCurrencyBalance(CurrencyType currencyType) {
		return SettingsManager.GetInt(CurrencyKey(currencyType), 0);
	}
	
	public void IncrementCurrencyBalance(CurrencyType currencyType, int amount) {
		SettingsManager.SetInt(CurrencyKey(currencyType), GetCurrencyBalance(currencyType) + amount);
		SettingsManager.Save();
		Log.Debug(this, "{0} balance is now {1}", currencyType, GetCurrencyBalance(currencyType));
	}
	
	/// <summary>
	/// The level owned of an upgradable item, the count of a consumable, or 1 for an owned item.
	/// </summary>
	public int GetPurchasedUpgradeLevel(ItemType itemType) {
		return SettingsManager.GetInt(ItemKey(itemType), 0);
	}
	
	public bool GetIsPurchased(ItemType itemType) {
		return GetPurchasedUpgradeLevel(itemType) > 0;
	}
	
	public bool GetIsPurchased(ItemType itemType, int level) {
		return GetPurchasedUpgradeLevel(itemType) >= level;
	}
	
	/// <summary>
	/// Owns the item; a consumable gains one more.
	/// </summary>
	public void SetIsPurchased(ItemType itemType) {
		SetIsPurchased(itemType, itemType.GetIsConsumable() ? GetPurchasedUpgradeLevel(itemType) + 1 : 1);
	}
	
	public void SetIsPurchased(ItemType itemType, int level) {
		SettingsManager.SetInt(ItemKey(itemType), level);
		SettingsManager.Save();
	}
	
	public void SetIsNotPurchased(ItemType itemType) {
		SetIsPurchased(itemType, 0);
	}
	
	/// <summary>
	/// Uses up a quantity of a consumable; another item is not used up and answers whether it is owned.
	/// </summary>
	public bool TryConsume(ItemType itemType, int quantity) {
		if(!itemType.GetIsConsumable()) {
			return GetIsPurchased(itemType);
		}
		int count = GetPurchasedUpgradeLevel(itemType);
		if(count < quantity) {
			return false;
		}
		SetIsPurchased(itemType, count - quantity);
		Log.Debug(this, "Consumed {0} {1}, {2} left", quantity, itemType, count - quantity);
		return true;
	}
	#endregion
	
	#region Buying Items
	/// <summary>
	/// Buys level `level` of the item (1 for an item without levels) with its currency.
	/// </summary>
	public bool TryPurchase(ItemType itemType, int level) {
		ItemTypeData data = itemType.GetData();
		if(data == null || level < 1 || level > data.Levels.Length || (!data.IsConsumable && GetIsPurchased(itemType, level))) {
			Log.Warning(this, "Unable to purchase {0} at level {1}", itemType, level);
			OnTryPurchase.TryCall(itemType, false);
			return false;
		}
		ItemTypeData.Level levelData = data.Levels[level - 1];
		if(GetCurrencyBalance(levelData.CurrencyType) < levelData.Cost) {
			Log.Debug(this, "Not enough {0} to purchase {1} at level {2} for {3}", levelData.CurrencyType, itemType, level, levelData.Cost);
			OnTryPurchase.TryCall(itemType, false);
			return false;
		}
		IncrementCurrencyBalance(levelData.CurrencyType, -levelData.Cost);
		if(data.IsConsumable || !data.IsUpgradable) {
			SetIsPurchased(itemType);
		} else {
			SetIsPurchased(itemType, level);
		}
		Log.Debug(this, "Purchased {0} at level {1} for {2} {3}", itemType, level, levelData.Cost, levelData.CurrencyType);
		SingletonMonoBehaviour<StatisticsManager>.instance.IncrementStatistic(StatisticType.ItemsPurchased);
		OnTryPurchase.TryCall(itemType, true);
		return true;
	}
	
	/// <summary>
	/// Buys at once and answers true when the balance covers the cost; else offers a currency pack
	/// and answers the callback with whether one was bought.
	/// </summary>
	public bool TryPurchaseOrPromptForCurrencyPack(ItemType itemType, int level, Action<bool> callback = null) {
		ItemTypeData data = itemType.GetData();
		if(data != null && level >= 1 && level <= data.Levels.Length
			&& GetCurrencyBalance(data.Levels[level - 1].CurrencyType) < data.Levels[level - 1].Cost) {
			PromptForCurrencyPack(data.Levels[level - 1].CurrencyType, callback);
			return false;
		}
		return TryPurchase(itemType, level);
	}
	
	/// <summary>
	/// Takes the amount when the balance covers it; else offers a currency pack.
	/// </summary>
	public bool TryDecrementCurrencyOrOrPromptForCurrencyPack(CurrencyType currencyType, int amount, Action<bool> callback = null) {
		if(GetCurrencyBalance(currencyType) >= amount) {
			IncrementCurrencyBalance(currencyType, -amount);
			return true;
		}
		PromptForCurrencyPack(currencyType, callback);
		return false;
	}
	
	private void PromptForCurrencyPack(CurrencyType currencyType, Action<bool> callback) {
		string message = SingletonMonoBehaviour<LocalizationManager>.instance.GetEx("PROMPT_NOT_ENOUGH_CURRENCY", true, currencyType.ToString().ToUpper()).text;
		MessageBox.Show(message, "PROMPT_NOT_ENOUGH_CURRENCY_TITLE", MessageBoxButtonStyle.YesNo, result => {
			if(!result) {
				callback.TryCall(false);
				return;
			}
			LoadProducts(products => {
				StoreProduct pack = products.FirstOrDefault(product => product.StoreProductType.ToString().StartsWith(currencyType.ToString()));
				if(pack == null || !TryPurchase(pack, callback)) {
					callback.TryCall(false);
				}
			}, error => callback.TryCall(false));
		});
	}
	#endregion
	
	#region Store Products
	/// <summary>
	/// The store channel's products, loaded once and then kept.
	/// </summary>
	public void LoadProducts(Action<StoreProduct[]> storeProductsLoadedCallback, Action<string> storeProductsNotLoadedCallback = null) {
		if(_storeProducts != null) {
			storeProductsLoadedCallback.TryCall(_storeProducts);
			return;
		}
		if(_storeHandler == null) {
			storeProductsNotLoadedCallback.TryCall("No store handler");
			return;
		}
		IsBackgroundLoadingProducts = true;
		_storeHandler.LoadProducts(SkynetConfiguration.STORE_PRODUCT_SKUS, products => {
			IsBackgroundLoadingProducts = false;
			_storeProducts = products;
			Log.Debug(this, "Loaded {0} store products", products.Length);
			storeProductsLoadedCallback.TryCall(products);
		}, error => {
			IsBackgroundLoadingProducts = false;
			Log.Error(this, "Unable to load store products: {0}", error);
			storeProductsNotLoadedCallback.TryCall(error);
		});
	}
	
	public bool TryPurchase(StoreProduct storeProduct) {
		return TryPurchase(storeProduct, null);
	}
	
	/// <summary>
	/// Buys the product through the store channel; once the store (and its receipt validation)
	/// answers, a successful purchase credits what the product gives.
	/// </summary>
	private bool TryPurchase(StoreProduct storeProduct, Action<bool> callback) {
		if(IsProcessing || _storeHandler == null || !_storeHandler.IsAvailable || !_storeHandler.CanMakePurchases) {
			Log.Warning(this, "Unable to purchase {0} now", storeProduct.SKU);
			return false;
		}
		IsProcessing = true;
		_storeProductPurchaseCallback = callback;
		Log.Debug(this, "Purchasing store product {0}", storeProduct.SKU);
		_storeHandler.Purchase(storeProduct, transaction => {
			if(transaction.IsSuccessful && _storeHandler.CanValidateReceipts) {
				_storeHandler.ValidateReceipt(transaction, 0, ProcessTransaction);
			} else {
				ProcessTransaction(transaction);
			}
		});
		return true;
	}
	
	private void ProcessTransaction(StoreProductPurchaseTransaction transaction) {
		IsProcessing = false;
		bool success = transaction.IsSuccessful;
		Log.Debug(this, "Purchase of {0}: {1} {2}", transaction.StoreProduct.SKU, transaction.Result, transaction.Message);
		if(success) {
			new RewardItem(transaction.StoreProduct.StoreProductType.ToString()).Consume();
		}
		MessageBox.Show(success ? _storeHandler.TextKey_MessagePurchaseSuccesful : _storeHandler.TextKey_MessagePurchaseFailed,
			success ? string.Empty : _storeHandler.TextKey_TitleErrorGeneric, MessageBoxButtonStyle.Ok);
		Action<bool> callback = _storeProductPurchaseCallback;
		_storeProductPurchaseCallback = null;
		OnTryPurchase.TryCall(transaction.StoreProduct, success);
		callback.TryCall(success);
	}
	
	/// <summary>
	/// Gives back the owned products, such as the coin doubler, where the channel can restore.
	/// </summary>
	public void RestorePurchases() {
		if(_storeHandler == null || !_storeHandler.CanRestorePurchases) {
			MessageBox.Show(_storeHandler == null ? "PROMPT_STORE_UNAVAILABLE_MESSAGE" : _storeHandler.TextKey_MessageErrorStoreUnavailable, string.Empty, MessageBoxButtonStyle.Ok);
			return;
		}
		LoadProducts(products => {
			StoreProduct[] restorable = products.Where(product => product.StoreProductType == StoreProductType.CoinDoubler).ToArray();
			_storeHandler.RestorePurchases(restorable, transactions => {
				foreach(StoreProductPurchaseTransaction transaction in transactions.Where(t => t.IsSuccessful)) {
					new RewardItem(transaction.StoreProduct.StoreProductType.ToString()).Consume();
				}
				MessageBox.Show(_storeHandler.TextKey_MessagePurchasesRestored, string.Empty, MessageBoxButtonStyle.Ok);
			}, error => {
				Log.Error(this, "Unable to restore purchases: {0}", error);
				MessageBox.Show(_storeHandler.TextKey_MessageErrorGeneric, _storeHandler.TextKey_TitleErrorGeneric, MessageBoxButtonStyle.Ok);
			});
		});
	}
	#endregion
}
