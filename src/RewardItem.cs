using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// A reward named by a key: a currency with an amount (Coins200, Coins2k for 2000, Coins2k5 for
/// 2500) or an item with an optional level or count (PowerupFireball, PowerupFireball2). Consume
/// gives it to the player.
/// </summary>
public class RewardItem {
	
	private static readonly Regex KeyPattern = new Regex(@"^(?<name>[A-Za-z]+?)(?<amount>(?<whole>\d+)(?<thousands>k(?<fraction>\d)?)?)?$");
	
	public RewardItem(string key) {
		Key = key ?? string.Empty;
		Match match = KeyPattern.Match(Key);
		if(!match.Success) {
			return;
		}
		Name = match.Groups["name"].Value;
		bool hasAmount = match.Groups["amount"].Success;
		bool isThousands = match.Groups["thousands"].Success;
		int amount = hasAmount ? int.Parse(match.Groups["whole"].Value, CultureInfo.InvariantCulture) : 0;
		if(isThousands) {
			amount = amount * 1000 + (match.Groups["fraction"].Success ? int.Parse(match.Groups["fraction"].Value, CultureInfo.InvariantCulture) * 100 : 0);
		}
		
		CurrencyType currencyType;
		ItemType itemType;
		if(EnumUtil.TryParse(Name, out currencyType)) {
			CurrencyType = currencyType;
			Quantity = amount;
			IsCurrency = true;
			IsValid = amount > 0;
		} else if(EnumUtil.TryParse(Name, out itemType) && itemType != ItemType.None && !isThousands) {
			ItemType = itemType;
			int count = hasAmount ? amount : 1;
			ItemLevel = itemType.GetIsUpgradable() ? count : 0;
			Quantity = itemType.GetIsUpgradable() ? 1 : count;
			IsValid = count > 0;
		}
	}
	
	public string Key { get; private set; }
	public string Name { get; private set; }
	public bool IsValid { get; private set; }
	public bool IsCurrency { get; private set; }
	public CurrencyType CurrencyType { get; private set; }
	public ItemType ItemType { get; private set; }
	public int Quantity { get; private set; }
	public int ItemLevel { get; private set; }
	
	/// <summary>
	/// Credits the currency, or gives the item: its level when upgradable, its count when consumable.
	/// </summary>
	public void Consume() {
		if(!IsValid) {
			Log.Warning(this, "Not consuming invalid reward item {0}", Key);
			return;
		}
		PurchaseManager purchaseManager = SingletonMonoBehaviour<PurchaseManager>.instance;
		if(IsCurrency) {
			purchaseManager.IncrementCurrencyBalance(CurrencyType, Quantity);
		} else if(ItemType.GetIsUpgradable()) {
			purchaseManager.SetIsPurchased(ItemType, Math.Max(ItemLevel, purchaseManager.GetPurchasedUpgradeLevel(ItemType)));
		} else {
			for(int i = 0; i < Quantity; i++) {
				purchaseManager.SetIsPurchased(ItemType);
			}
		}
		Log.Debug(this, "Consumed reward item {0}", Key);
	}
	
	public override string ToString() {
		return Key;
	}
}
