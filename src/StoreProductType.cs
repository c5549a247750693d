/// <summary>
/// What a store product gives; a product's SKU ends with its type's name. Packs are named as the
/// reward they credit.
/// </summary>
public enum StoreProductType
{
    None,
    CoinDoubler,
    Coins10,
    Coins1000,
    Coins5500,
    Coins12000,
    Coins25000,
    Coins50000,
    Gems50,
    Gems150,
    Gems300,
    Gems600,
    Gems1500
}
