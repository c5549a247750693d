/// <summary>
/// The two currencies, coins and gems, each with its own balance.
/// </summary>
public enum CurrencyType {
	Coins,
	Gems
}
