/// <summary>
/// A pack bought through the store channel.
/// </summary>
public class StoreItemWrapperStoreProduct : StoreItemWrapper
{
    /// <summary>
    /// The icon comes from whoever builds the entry, not from the product.
    /// </summary>
    private readonly IconType _icon;

    public StoreItemWrapperStoreProduct(StoreProduct storeProduct, IconType icon)
    {
        StoreProduct = storeProduct;
        _icon = icon;
    }

    public StoreProduct StoreProduct { get; private set; }

    /// <summary>
    /// Name, description and price are read from the StoreProduct each time they are asked for.
    /// </summary>
    public override string Name
    {
        get { return StoreProduct.Title; }
    }

    public override string Description
    {
        get { return StoreProduct.Description; }
    }

    public override string Cost
    {
        get { return StoreProduct.Price; }
    }

    public override IconType Icon
    {
        get { return _icon; }
    }

    public override void Execute()
    {
        // Buying goes through PurchaseManager, which holds the store channel.
        SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchase(StoreProduct);
    }
}
