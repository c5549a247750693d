/// <summary>
/// Buys a power-up to bring into the next match.
/// </summary>
public class MenuPageSetupPowerUps : MenuPageSetupPanel
{
    protected override void Select(string choice)
    {
        ItemType powerUp;
        if (EnumUtil.TryParse(choice, out powerUp) && powerUp.GetCategory() == ItemTypeCategory.Powerup)
        {
            SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchaseOrPromptForCurrencyPack(powerUp, 1);
        }
        else
        {
            Log.Warning(this, "Not a power-up: {0}", choice);
        }
    }
}
