/*
 * Reports which non-consumable items have just become affordable, or whose next upgrade level
 * changed while affordable, between successive calls to CheckForNewlyAffordableItems. The
 * constructor drops consumables and seeds the last-seen balances and upgrade levels. Each check
 * refreshes current balances from PurchaseManager, filters items through GetNewlyAffordableItems,
 * then copies the current balances into the last-check snapshot. NewlyAffordableItems holds the
 * result of the latest check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AffordableItemTracker
{
	List<ItemType> _newlyAffordableItems;
	List<ItemType> _availableItems;
	
	Dictionary<CurrencyType, int> _currencyBalanceCurrent;
	Dictionary<CurrencyType, int> _currencyBalanceLastCheck;
	Dictionary<ItemType, int> _upgradeLevelLastCheck;

	/// <summary>
	/// The caller's list is changed in place, with consumables removed, and kept as the tracked
	/// list; the loop walks a copy so removing items mid-iteration is allowed.
	/// </summary>
	public AffordableItemTracker(List<ItemType> availableItems, bool includeCurrentlyAffordableItemsOnFirstCheck = true)
	{
		// Create List from enum value.
		CurrencyType[] currencyTypes = (CurrencyType[])System.Enum.GetValues(typeof(CurrencyType));

		// Filter list with consumable type (cannot be filtered with storing loops).
		_upgradeLevelLastCheck = new Dictionary<ItemType, int>();
		foreach (var item in availableItems.ToArray())
		{
			var entry = item.GetData();
			if (entry.IsConsumable)
			{
				availableItems.Remove(item);
				continue;
			}

			// Seeded with the same value GetNextItemTypeUpgradeLevel returns, min(level count,
			// purchased + 1), so the first check sees no level change.
			if (entry.IsUpgradable)
				_upgradeLevelLastCheck[item] = Mathf.Min(entry.Levels.Length, SingletonMonoBehaviour<PurchaseManager>.instance.GetPurchasedUpgradeLevel(item) + 1);
		}
		
		// Store balance to compare.
		_currencyBalanceCurrent = new Dictionary<CurrencyType, int>(currencyTypes.Length);
		_currencyBalanceLastCheck = new Dictionary<CurrencyType, int>(currencyTypes.Length);
		foreach (var item in currencyTypes)
		{
			var balance = SingletonMonoBehaviour<PurchaseManager>.instance.GetCurrencyBalance(item);
			_currencyBalanceCurrent[item] = balance;
			// With the flag set, a last balance of 1 makes every item costing more than 1 look
			// previously unaffordable, so the first check reports all affordable ones: cost 50 and
			// balance 100 pass both 50 > 1 and 50 <= 100.
			_currencyBalanceLastCheck[item] = includeCurrentlyAffordableItemsOnFirstCheck ? 1 : balance; // Add ONE to compare greater than.
		}
		_newlyAffordableItems = new List<ItemType>(0);
		_availableItems = availableItems;
	}

	public bool CheckForNewlyAffordableItems()
	{
		// Keys are copied because the loop writes into the dictionary whose keys it walks.
		foreach (var currency in _currencyBalanceCurrent.Keys.ToArray())
			_currencyBalanceCurrent[currency] = SingletonMonoBehaviour<PurchaseManager>.instance.GetCurrencyBalance(currency);
		
		// This must run between the refresh and the snapshot copy: with last 40, current 60 and
		// cost 50 the item passes now, and after the copy 50 > 60 fails, so it is not reported
		// again.
		_newlyAffordableItems = GetNewlyAffordableItems();
		
		foreach (var currency in _currencyBalanceCurrent.Keys)
			_currencyBalanceLastCheck[currency] = _currencyBalanceCurrent[currency];

		return _newlyAffordableItems.Count > 0;
	}

	List<ItemType> GetNewlyAffordableItems()
	{
		var itemTypeDatas = _availableItems.Select(item => item).ToDictionary(k => k, v => v.GetData());
		// The projection is lazy; ToList below runs it before the level-update loop, so the filter
		// compares against the previous levels, and the loop then runs the projection again.
		var itemsWithNextUpgrade = _availableItems.Select(item => new { type = item, upgradeLevelData = GetNextItemTypeUpgradeLevel(item, itemTypeDatas) });

		var lastUpgradeLevel = 0;
		// An item passes when its tracked upgrade level changed or its cost exceeded the last
		// balance, and it is also affordable now, not constrained and not already bought. Results
		// are sorted by currency type and then by cost, both descending.
		var newlyAffordableItems = itemsWithNextUpgrade
			.Where(item => (_upgradeLevelLastCheck.TryGetValue(item.type, out lastUpgradeLevel) && lastUpgradeLevel != item.upgradeLevelData.Value 
							|| item.upgradeLevelData.Key.Cost > _currencyBalanceLastCheck[item.upgradeLevelData.Key.CurrencyType]) 
							&& item.upgradeLevelData.Key.Cost <= _currencyBalanceCurrent[item.upgradeLevelData.Key.CurrencyType] 
							&& !ItemTypeConstraints.GetIsConstrained(item.type) 
							&& !IsItemTypePurchased(item.type, item.upgradeLevelData.Value))
			.OrderByDescending(item => item.upgradeLevelData.Key.CurrencyType)
			.ThenByDescending(item => item.upgradeLevelData.Key.Cost)
			.Select(item => item.type)
			.ToList();

		// Only upgradable items, the ones seeded in the constructor, have their level tracked.
		foreach (var upgradeLevelItem in itemsWithNextUpgrade)
		{
			if (_upgradeLevelLastCheck.ContainsKey(upgradeLevelItem.type))
				_upgradeLevelLastCheck[upgradeLevelItem.type] = upgradeLevelItem.upgradeLevelData.Value;
		}

		return newlyAffordableItems;
	}

	bool IsItemTypePurchased(ItemType itemType, int upgradeLevel)
	{
		// A level of -1 marks a non-upgradable item, which is checked as a whole rather than per
		// level.
		return upgradeLevel == -1 
			? SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(itemType) 
			: SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(itemType, upgradeLevel);
	}

	/// <summary>
	/// Returns the data for the next upgrade level with purchased index + 1, or the first level
	/// with -1 for non-upgradable items. With 3 levels and purchased index 1 it gives Levels[1] and
	/// 2; at index 2 or beyond it stays on Levels[2] and 3.
	/// </summary>
	KeyValuePair<ItemTypeData.Level, int> GetNextItemTypeUpgradeLevel(ItemType itemType, Dictionary<ItemType, ItemTypeData> itemTypeDatas)
	{
		if (itemTypeDatas[itemType].IsUpgradable)
		{
			var purchasedLevelIndex = SingletonMonoBehaviour<PurchaseManager>.instance.GetPurchasedUpgradeLevel(itemType);
			var levelsCount = itemTypeDatas[itemType].Levels.Length;

			return purchasedLevelIndex + 1 <= levelsCount
				? new KeyValuePair<ItemTypeData.Level, int>(itemTypeDatas[itemType].Levels[purchasedLevelIndex], purchasedLevelIndex + 1)
				: new KeyValuePair<ItemTypeData.Level, int>(itemTypeDatas[itemType].Levels[levelsCount - 1], levelsCount);
		}
			
		return new KeyValuePair<ItemTypeData.Level, int>(itemTypeDatas[itemType].Levels[0], -1);
	}

	/// <summary>
	/// Empty until the first check, then replaced by each check.
	/// </summary>
	public List<ItemType> NewlyAffordableItems 
	{
		get {
			return _newlyAffordableItems;
		}
	}
}
