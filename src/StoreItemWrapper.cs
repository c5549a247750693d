/// <summary>
/// What one store entry shows and what its button does.
/// </summary>
public abstract class StoreItemWrapper
{
    protected static LocalizationManager Strings
    {
        get { return SingletonMonoBehaviour<LocalizationManager>.instance; }
    }

    public abstract string Name { get; }

    public virtual string Description
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// What the button says: a price, a reward, or nothing.
    /// </summary>
    public abstract string Cost { get; }

    public abstract IconType Icon { get; }

    /// <summary>
    /// Buys the entry, or does what it offers.
    /// </summary>
    public abstract void Execute();

    protected static string Earn(RewardItem reward)
    {
        return reward == null ? string.Empty : Strings.Get("MENU_STORE_BUTTON_EARN") + " " + Strings.GetEx("LABEL_CURRENCY_" + reward.CurrencyType.ToString().ToUpper(), false, reward.Quantity).text;
    }
}
