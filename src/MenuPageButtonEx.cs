/// <summary>
/// A button that only answers clicks while it is enabled, such as one tied to a hardware key.
/// </summary>
public class MenuPageButtonEx : MenuPageButtonColored
{
    protected override void OnClick()
    {
        if (enabled)
        {
            base.OnClick();
        }
    }
}
