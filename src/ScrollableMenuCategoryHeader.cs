using UnityEngine;

/// <summary>
/// The header above a category of a scrolling tab.
/// </summary>
public class ScrollableMenuCategoryHeader : MonoBehaviour, IScrollableMenuElement
{
    public UILabel _label;
    public float _height = 40f;

    public float Height
    {
        get { return _height; }
    }
}
