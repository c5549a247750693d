/*
 * Exercises the item catalogue and every purchasing path: loading item data in the background,
 * buying and consuming levels against the balance, parsing reward keys, tracking newly affordable
 * items and the store channel handlers. PurchaseManager is the entry point; TryPurchase with a
 * store product runs through the selected handler, and results arrive later through
 * PurchaseManager.OnTryPurchase, so tests advance the host between a request and its check.
 * Billing.Paid decides whether billing requests are paid, and Application.isEditor decides which
 * handlers may be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Stubs;
using UnityEngine;
using Xunit;

public class PurchasingTests : HostTest
{
	/// <summary>
	/// The catalogue loads off the main thread, so this polls IsLoaded for up to five seconds
	/// instead of running frames.
	/// </summary>
	private static void WaitForItemData()
	{
		Assert.True(SpinWait.SpinUntil(() => ItemTypeDataStore.IsLoaded, 5000));
	}

	[Fact]
	public void ItemCatalogueLoadsInTheBackgroundAndRemoteDataWins()
	{
		Managers();
		Assert.Equal(300, ItemType.WeaponKatana.GetCost());
		Assert.Equal("Super Jump", ItemType.SkillJump.GetName());
		Assert.Equal(3, ItemType.SkillJump.GetUpgradeLevelsCount());
		// Item lookups work right after the managers are created, but the background load reports
		// its count a little later, hence the wait.
		Assert.True(SpinWait.SpinUntil(() => Logged("BG - ItemTypeDataStore: Succesfully loaded 9 ItemTypeData configuration items out of 9 elements"), 2000));

		// IsLoaded is cleared through reflection so the wait below waits for the reload the
		// settings update starts, not the earlier load.
		typeof(ItemTypeDataStore).GetProperty("IsLoaded").SetValue(null, false);
		SettingsManager.SetRemoteSettings(@"{""ITEM_TYPE_DATA_CONFIGURATION"": [
			{ ""ItemType"": ""Revive"", ""Category"": ""Special"", ""IsConsumable"": true, ""Levels"": [ { ""Name"": ""R"", ""Description"": ""D"", ""Cost"": 7, ""CurrencyType"": ""Gems"", ""Icon"": ""Revive"" } ] },
			{ ""ItemType"": ""Revive"", ""Category"": ""Special"", ""IsConsumable"": true, ""Levels"": [] },
			{ ""ItemType"": ""Nope"", ""Category"": ""Special"", ""IsConsumable"": true, ""Levels"": [] } ]}");
		SettingsUpdateManager.OnSettingsUpdated();
		WaitForItemData();
		Assert.Equal(7, ItemType.Revive.GetCost());
		// The remote list replaces the whole catalogue, so an item it leaves out, such as the
		// katana, has no data at all.
		Assert.Null(ItemType.WeaponKatana.GetData());
		// Of two entries for Revive the first is kept, cost 7; the entry with an unknown type
		// fails to parse, leaving 1 of 3 loaded.
		Assert.True(Logged("Found duplicate ItemTypeData entry for ItemType Revive"));
		Assert.True(Logged("Failed parsing ItemTypeData ArrayList json on element index 2"));
		Assert.True(Logged("Succesfully loaded 1 ItemTypeData configuration items out of 3 elements"));

		typeof(ItemTypeDataStore).GetProperty("IsLoaded").SetValue(null, false);
		// Rebuilding from an empty local list keeps Revive at 7, so the remote catalogue still
		// applies.
		new ItemTypeDataStore().Rebuild(new TextAsset("[]"));
		WaitForItemData();
		Assert.Equal(7, ItemType.Revive.GetCost());
	}

	[Fact]
	public void ItemsAreBoughtLevelByLevelWithTheBalance()
	{
		PurchaseManager purchases = Managers();
		var tries = new List<string>();
		PurchaseManager.OnTryPurchase = (item, success) => tries.Add(item + ":" + success);
		purchases.IncrementCurrencyBalance(CurrencyType.Coins, 2500);

		// SkillJump levels must be bought in order and only once: 2500 - 500 - 1500 leaves 500,
		// which does not buy level 3.
		Assert.True(purchases.TryPurchase(ItemType.SkillJump, 1));
		Assert.False(purchases.TryPurchase(ItemType.SkillJump, 1));
		Assert.True(purchases.TryPurchase(ItemType.SkillJump, 2));
		Assert.False(purchases.TryPurchase(ItemType.SkillJump, 3));
		Assert.Equal(500, purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.Equal(2, purchases.GetPurchasedUpgradeLevel(ItemType.SkillJump));
		Assert.False(purchases.GetIsPurchasedOrFullyUpgraded(ItemType.SkillJump));
		Assert.Equal(3, purchases.GetNextUpgradeLevel(ItemType.SkillJump));
		Assert.Equal(new[] { "SkillJump:True", "SkillJump:False", "SkillJump:True", "SkillJump:False" }, tries);

		// Fireballs can be bought repeatedly; two purchases take the balance from 500 to 200.
		Assert.True(purchases.TryPurchase(ItemType.PowerupFireball, 1));
		Assert.True(purchases.TryPurchase(ItemType.PowerupFireball, 1));
		Assert.Equal(200, purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.True(purchases.TryConsume(ItemType.PowerupFireball, 2));
		// Both fireballs are consumed by the first call, so a further consume fails and the item
		// no longer counts as purchased.
		Assert.False(purchases.TryConsume(ItemType.PowerupFireball, 1));
		Assert.False(purchases.GetIsPurchased(ItemType.PowerupFireball));
	}

	[Fact]
	public void TooFewCoinsOffersAPackAndTheAnswerReachesTheCallback()
	{
		PurchaseManager purchases = Managers();
		Scenes.Menus(null).gameObject.SetActive(true);
		Host.Run(0.5f);
		var answers = new List<bool>();
		// The method returns false whenever the coins are short; the player's answer reaches the
		// callback later, after a button is pressed.
		Action offer = () => Assert.False(purchases.TryPurchaseOrPromptForCurrencyPack(ItemType.WeaponChainsaw, 1, answers.Add));
		Action<string> press = button => { GameObject.Find("MessageBox").SendMessage(button); Host.Run(0.5f); };

		offer();
		Host.Run(0.5f);
		Assert.True(Logged("Not enough: You need more COINS."));
		press("ButtonNo_Click");
		offer();
		// Yes with billing unpaid still reports false and adds nothing; once billing pays, Yes
		// buys the pack and credits 1000 coins.
		press("ButtonYes_Click");
		Assert.Equal(0, purchases.GetCurrencyBalance(CurrencyType.Coins));
		Billing.Paid = true;
		offer();
		press("ButtonYes_Click");
		Assert.Equal(new[] { false, false, true }, answers);
		Assert.Equal(1000, purchases.GetCurrencyBalance(CurrencyType.Coins));
	}

	[Fact]
	public void RewardKeysParseAndConsumeGivesThem()
	{
		PurchaseManager purchases = Managers();
		// Keys need a known name followed by a positive quantity; "k" multiplies by a thousand,
		// digits after it give the hundreds, and the suffix is accepted only for currencies.
		foreach(string key in new[] { "Coins", "Blah", "", "Coinsk", "PowerupFireball5k", "PowerupFireball2k5", "Gems0" })
		{
			Assert.False(new RewardItem(key).IsValid, key);
		}
		var coins = new RewardItem("Coins2k5");
		Assert.True(coins.IsValid);
		Assert.Equal(CurrencyType.Coins, coins.CurrencyType);
		Assert.Equal(2500, coins.Quantity);
		Assert.Equal(2000, new RewardItem("Coins2k").Quantity);
		var fireballs = new RewardItem("PowerupFireball2");
		Assert.Equal(ItemType.PowerupFireball, fireballs.ItemType);
		Assert.Equal(2, fireballs.Quantity);
		var jump = new RewardItem("SkillJump2");
		Assert.Equal(2, jump.ItemLevel);

		// 200 + 2500 = 2700 coins; a bare item name counts as one, so the fireballs total 2 + 1 =
		// 3, and SkillJump1 after SkillJump2 leaves the level at 2.
		foreach(string key in new[] { "Coins200", "Coins2k5", "PowerupFireball2", "PowerupFireball", "SkillJump2", "SkillJump1", "Gems5" })
		{
			new RewardItem(key).Consume();
		}
		Assert.Equal(2700, purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.Equal(5, purchases.GetCurrencyBalance(CurrencyType.Gems));
		Assert.Equal(3, purchases.GetPurchasedUpgradeLevel(ItemType.PowerupFireball));
		Assert.Equal(2, purchases.GetPurchasedUpgradeLevel(ItemType.SkillJump));
	}

	[Fact]
	public void NewlyAffordableItemsAreReportedOnceLeavingOutOwnedAndConstrainedOnes()
	{
		PurchaseManager purchases = Managers();
		purchases.SetIsPurchased(ItemType.WeaponChainsaw);
		// The owned chainsaw is never reported; with no coins nothing is new.
		var tracker = new AffordableItemTracker(new List<ItemType> { ItemType.WeaponChainsaw, ItemType.SkillJump, ItemType.SkillMagnet, ItemType.PowerupFireball, ItemType.WeaponBat }, false);
		Assert.False(tracker.CheckForNewlyAffordableItems());

		purchases.IncrementCurrencyBalance(CurrencyType.Coins, 900);
		// At 900 coins SkillMagnet and SkillJump are reported, in that order, and a second check
		// reports nothing because they were already reported.
		Assert.True(tracker.CheckForNewlyAffordableItems());
		Assert.Equal(new[] { ItemType.SkillMagnet, ItemType.SkillJump }, tracker.NewlyAffordableItems);
		Assert.False(tracker.CheckForNewlyAffordableItems());

		Assert.True(purchases.TryPurchase(ItemType.SkillJump, 1));
		// After SkillJump level 1 is bought its next level is tracked again, while the setting
		// excludes SkillMagnet from the report.
		SettingsManager.SetString("ITEM_TYPE_CONSTRAINTS", "SkillMagnet");
		purchases.IncrementCurrencyBalance(CurrencyType.Coins, 10000);
		Assert.True(tracker.CheckForNewlyAffordableItems());
		Assert.Equal(new[] { ItemType.SkillJump }, tracker.NewlyAffordableItems);
	}

	[Theory]
	[InlineData("ChinaEGamePayStoreHandle", 8, "OnBillingResult(5032144|1)", "OnBillingResult(5032144|0)")]
	[InlineData("ChinaMobileSMSStoreHandler", 10, "OnPurchaseFail(YOUR_PAYCODE_02)", "OnPurchaseSuccess(YOUR_PAYCODE_02)")]
	[InlineData("ProductStoreHandlerLocal", 10, null, null)]
	[InlineData("ProductStoreHandlerTestBench", 10, null, null)]
	[InlineData("ChinaMobileGameStoreHandler", 10, "OnBillingResult(003|0)", "OnBillingResult(003|1)")]
	[InlineData("ChinaJSPayStoreHandler", 10, "OnPurchaseFail(1,000 coins)", "OnPurchaseSuccess(1,000 coins)")]
	public void EachStoreChannelLoadsProductsAndCreditsOnlyPaidPacks(string handler, int productCount, string unpaidAnswer, string paidAnswer)
	{
		// Only the two local handlers need the editor; the others can be selected on a device.
		Application.isEditor = handler.StartsWith("ProductStoreHandler");
		SettingsManager.SetString("STORE_HANDLER", handler);
		PurchaseManager purchases = Managers();
		Host.Run(1.5f);
		Assert.Equal(handler, purchases.StoreHandler.GetType().Name);
		Assert.True(purchases.StoreHandler.IsAvailable);
		StoreProduct[] products = null;
		purchases.LoadProducts(loaded => products = loaded);
		Host.Run(3.5f);
		Assert.Equal(productCount, products.Length);

		StoreProduct pack = products.First(p => p.StoreProductType == StoreProductType.Coins1000);
		// The test bench titles its pack with the product id, and the other handlers with the
		// formatted amount.
		Assert.Equal(handler == "ProductStoreHandlerTestBench" ? "zombitsucoins1000" : "1,000 coins", pack.Title);
		var results = new List<bool>();
		PurchaseManager.OnTryPurchase = (item, success) => results.Add(success);
		Assert.True(purchases.TryPurchase(pack));
		Host.Run(2.5f);
		Billing.Paid = true;
		Assert.True(purchases.TryPurchase(pack));
		Host.Run(2.5f);
		// The local handler never credits a pack and the test bench credits one even when unpaid;
		// for the test bench (1 + 1) × 1000 = 2000 coins, for the local handler 0, and for the
		// others 0 + 1000.
		bool paysOff = handler != "ProductStoreHandlerLocal";
		bool unpaidFails = handler != "ProductStoreHandlerTestBench";
		Assert.Equal(new[] { !unpaidFails, paysOff }, results);
		Assert.Equal(((unpaidFails ? 0 : 1) + (paysOff ? 1 : 0)) * 1000, purchases.GetCurrencyBalance(CurrencyType.Coins));
		if(unpaidAnswer != null)
		{
			Assert.True(Logged(unpaidAnswer));
			Assert.True(Logged(paidAnswer));
		}
	}

	[Fact]
	public void OnTheDeviceTheSettingCannotPickASimulatedStore()
	{
		SettingsManager.SetString("STORE_HANDLER", "ProductStoreHandlerTestBench");
		PurchaseManager purchases = Managers();
		Host.Run(1.5f);
		// Outside the editor a simulated handler cannot be selected, so no handler is set and the
		// name is logged.
		Assert.Null(purchases.StoreHandler);
		Assert.True(Logged("No store handler named ProductStoreHandlerTestBench"));
	}

	[Fact]
	public void TestBenchFlagsChangeItsAnswers()
	{
		Application.isEditor = true;
		PurchaseManager purchases = Managers();
		Host.Run(1.5f);
		StoreProduct[] products = null;
		purchases.LoadProducts(loaded => products = loaded);
		Host.Run(1.5f);
		StoreProduct doubler = products.First(p => p.StoreProductType == StoreProductType.CoinDoubler);
		var results = new List<bool>();
		PurchaseManager.OnTryPurchase = (item, success) => results.Add(success);
		Action buy = () => { Assert.True(purchases.TryPurchase(doubler)); Host.Run(2.5f); };

		// Each test bench flag is static; the test sets and clears them in turn so each purchase
		// sees only the failure it is meant to see.
		ProductStoreHandlerTestBench.SkynetTest_FailOnPurchases = true;
		buy();
		ProductStoreHandlerTestBench.SkynetTest_FailOnPurchases = false;
		ProductStoreHandlerTestBench.SkynetTest_FailOnReceiptValidation = true;
		buy();
		Assert.False(purchases.GetIsPurchased(ItemType.CoinDoubler));
		ProductStoreHandlerTestBench.SkynetTest_FailOnReceiptValidation = false;
		ProductStoreHandlerTestBench.SkynetTest_FallbackOnReceiptValidation = true;
		// With fallback on receipt validation the purchase succeeds, giving results false, false,
		// true.
		buy();
		Assert.Equal(new[] { false, false, true }, results);
		Assert.True(purchases.GetIsPurchased(ItemType.CoinDoubler));

		// Ownership is removed so the restore is what brings the doubler back; a failing restore
		// logs its message and leaves it unowned.
		purchases.SetIsNotPurchased(ItemType.CoinDoubler);
		ProductStoreHandlerTestBench.SkynetTest_FailOnRestorePurchases = true;
		purchases.RestorePurchases();
		Host.Run(1.5f);
		Assert.True(Logged("Unable to restore purchases: Restore says no!!"));
		ProductStoreHandlerTestBench.SkynetTest_FailOnRestorePurchases = false;
		purchases.RestorePurchases();
		Host.Run(1.5f);
		Assert.True(purchases.GetIsPurchased(ItemType.CoinDoubler));
	}

	[Fact]
	public void ChinaMobileMMWrapperReachesTheSdkAndReadsItsStatus()
	{
		// The wrapper passes the app details to the billing SDK, and init completes only after a
		// frame.
		ChinaMobilePurchasing.SetAppInfo("app", "key");
		Assert.True(Logged("Billing: MM app app"));
		ChinaMobilePurchasing.Init();
		Host.Frame();
		Assert.True(ChinaMobilePurchasing.InitComplete);

		// Each order returns an order id, and the completion flag reflects the paid state after a
		// frame; unpaid and paid orders get different ids.
		string unpaidOrder = ChinaMobilePurchasing.Order("code");
		Host.Frame();
		Assert.False(ChinaMobilePurchasing.PurchaseComplete);
		Billing.Paid = true;
		string paidOrder = ChinaMobilePurchasing.Order("code", 1);
		Host.Frame();
		Assert.True(ChinaMobilePurchasing.PurchaseComplete);
		Assert.NotEqual(unpaidOrder, paidOrder);

		// A query is not complete at once; its flag turns true after the next frame.
		ChinaMobilePurchasing.Query("code");
		Assert.False(ChinaMobilePurchasing.QueryComplete);
		Host.Frame();
		Assert.True(ChinaMobilePurchasing.QueryComplete);
	}
}
