/// <summary>
/// An item bought with coins or gems, level by level when it has levels.
/// </summary>
public class StoreItemWrapperItemType : StoreItemWrapper
{
    public StoreItemWrapperItemType(ItemType itemType)
    {
        ItemType = itemType;
    }

    public ItemType ItemType { get; private set; }

    private static PurchaseManager Purchases
    {
        get { return SingletonMonoBehaviour<PurchaseManager>.instance; }
    }

    /// <summary>
    /// The level the button buys, counted from 1.
    /// </summary>
    private int NextLevel
    {
        // Upgradable items buy their next upgrade level; all others always buy level 1.
        get { return ItemType.GetIsUpgradable() ? Purchases.GetNextUpgradeLevel(ItemType) : 1; }
    }

    public override string Name
    {
        // Item data is indexed from 0, so level 1 reads entry 0 and next level 3 reads entry 2.
        get { return ItemType.GetName(NextLevel - 1); }
    }

    public override string Description
    {
        get { return ItemType.GetDescription(NextLevel - 1); }
    }

    public override string Cost
    {
        get
        {
            // Owned or fully upgraded items show the owned text instead of a price.
            if (Purchases.GetIsPurchasedOrFullyUpgraded(ItemType))
            {
                return Strings.Get("MENU_STORE_OWNED");
            }
            // The key is LABEL_CURRENCY_ plus the level's currency in capitals, such as
            // LABEL_CURRENCY_GEMS, filled with that level's cost.
            return Strings.GetEx("LABEL_CURRENCY_" + ItemType.GetCurrencyType(NextLevel - 1).ToString().ToUpper(), false, ItemType.GetCost(NextLevel - 1)).text;
        }
    }

    public override IconType Icon
    {
        get { return ItemType.GetIcon(NextLevel - 1); }
    }

    public override void Execute()
    {
        // Does nothing once owned or fully upgraded, so pressing again cannot buy twice.
        if (!Purchases.GetIsPurchasedOrFullyUpgraded(ItemType))
        {
            Purchases.TryPurchaseOrPromptForCurrencyPack(ItemType, NextLevel);
        }
    }
}
