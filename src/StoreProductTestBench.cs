/// <summary>
/// A product of the test bench store, titled as it was asked for, at a fixed price.
/// </summary>
public class StoreProductTestBench : StoreProduct
{
    private readonly string _title;

    public StoreProductTestBench(string sku, string title) : base(sku)
    {
        _title = title;
    }

    public override string Title
    {
        get { return _title; }
    }

    public override string Description
    {
        get { return _title; }
    }

    public override string Price
    {
        get { return "0.99"; }
    }
}
