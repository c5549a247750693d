/// <summary>
/// Gives back what the player bought before, where the store channel can.
/// </summary>
public class StoreItemWrapperRestorePurchases : StoreItemWrapper
{
    public override string Name
    {
        get { return Strings.Get("MENU_STORE_RESTORE_PURCHASES_NAME"); }
    }

    public override string Cost
    {
        get { return string.Empty; }
    }

    public override IconType Icon
    {
        get { return IconType.None; }
    }

    public override void Execute()
    {
        SingletonMonoBehaviour<PurchaseManager>.instance.RestorePurchases();
    }
}
