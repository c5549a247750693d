/// <summary>
/// Whether a page is reached going into the menus or coming back out of them.
/// </summary>
public enum MenuPageStackDirection
{
    Forward,
    Back
}
