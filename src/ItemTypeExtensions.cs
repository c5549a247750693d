/*
 * Extension accessors read an item's ItemTypeData from ItemTypeDataStore. Each one returns a fixed
 * default when the type has no entry: 0, Coins, an empty string, None or false. Per-level getters
 * index Levels directly, so an index outside the array throws instead of falling back. The
 * PurchaseManager extensions combine these flags with purchase state.
 */
using UnityEngine;

public static class ItemTypeExtensions {
	
	
	public static ItemTypeData GetData(this ItemType itemType) {
		return ItemTypeDataStore.GetItemTypeData(itemType);
	}
	
	public static int GetCost(this ItemType itemType, int levelIndex = 0) {
		ItemTypeData data = itemType.GetData();
		// levelIndex defaults to the first level and is not range-checked.
		return data != null ? data.Levels[levelIndex].Cost : 0;
	}
	
	public static CurrencyType GetCurrencyType(this ItemType itemType, int levelIndex = 0) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Levels[levelIndex].CurrencyType : CurrencyType.Coins;
	}
	
	public static string GetName(this ItemType itemType, int levelIndex = 0) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Levels[levelIndex].Name : string.Empty;
	}
	
	public static string GetDescription(this ItemType itemType, int levelIndex = 0) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Levels[levelIndex].Description : string.Empty;
	}
	
	public static bool HasDescription(this ItemType itemType, int levelIndex = 0) {
		return !string.IsNullOrEmpty(itemType.GetDescription(levelIndex));
	}
	
	public static IconType GetIcon(this ItemType itemType, int levelIndex = 0) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Levels[levelIndex].Icon : IconType.None;
	}
	
	public static bool GetIsUpgradable(this ItemType itemType) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.IsUpgradable : false;
	}

	public static int GetUpgradeLevelsCount(this ItemType itemType) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Levels.Length : 0;
	}
	
	public static ItemTypeCategory GetCategory(this ItemType itemType) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.Category : ItemTypeCategory.None;
	}
	
	public static bool GetIsConsumable(this ItemType itemType) {
		ItemTypeData data = itemType.GetData();
		return data != null ? data.IsConsumable : false;
	}
	
	public static bool HasCategory(this ItemType itemType) {
		return itemType.GetCategory() != ItemTypeCategory.None;
	}

	/// <summary>
	/// Consumables never count as owned. For upgradable items, only the top level counts: with 3
	/// levels, this asks GetIsPurchased(itemType, 3).
	/// </summary>
	public static bool GetIsPurchasedOrFullyUpgraded(this PurchaseManager purchaseManager, ItemType itemType) {
		if(itemType.GetIsConsumable()) {
			return false;
		}
		
		if(itemType.GetIsUpgradable()) {
			return purchaseManager.GetIsPurchased(itemType, itemType.GetUpgradeLevelsCount());
		}
		
		return purchaseManager.GetIsPurchased(itemType);
	}
	
	/// <summary>
	/// The result is one past the purchased level, capped at the level count. With 3 levels,
	/// purchased level 1 gives 2, and purchased level 3 stays at 3. Items that are not upgradable,
	/// including those with no data, give 0.
	/// </summary>
	public static int GetNextUpgradeLevel(this PurchaseManager purchaseManager, ItemType itemType) {
		if(itemType.GetIsUpgradable()) {
			return Mathf.Min(itemType.GetUpgradeLevelsCount(), (purchaseManager.GetPurchasedUpgradeLevel(itemType) + 1));
		}
		return 0;
	}
	
}
