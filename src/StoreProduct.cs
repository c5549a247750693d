using System;

/// <summary>
/// A product of a store channel, known by its SKU; its type is read from the end of the SKU.
/// </summary>
public abstract class StoreProduct
{
    protected StoreProduct(string sku)
    {
        SKU = sku;
        StoreProductType = StoreProductType.None;
        foreach (StoreProductType type in Enum.GetValues(typeof(StoreProductType)))
        {
            if (type != StoreProductType.None && sku != null && sku.EndsWith(type.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                StoreProductType = type;
            }
        }
    }

    public string SKU { get; private set; }
    public StoreProductType StoreProductType { get; private set; }
    public abstract string Title { get; }
    public abstract string Description { get; }
    public abstract string Price { get; }

    /// <summary>
    /// Only a product whose SKU names a known type can be sold.
    /// </summary>
    public virtual bool IsValid
    {
        get { return StoreProductType != StoreProductType.None; }
    }

    public override string ToString()
    {
        return SKU;
    }
}
