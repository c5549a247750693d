using UnityEngine;

/// <summary>
/// A page whose contents scroll vertically, within a footer that stays visible.
/// </summary>
public class MenuPageScroll : MenuPage
{
    /// <summary>
    /// Where the scroll footer sits, in screen heights below the top.
    /// </summary>
    public Vector2 SCROLL_FOOTER_VISIBLE_OFFSET = new Vector2(0f, -2f);
}
