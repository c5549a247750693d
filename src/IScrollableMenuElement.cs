using UnityEngine;

/// <summary>
/// One element of a scrolling tab, stacked by its height.
/// </summary>
public interface IScrollableMenuElement
{
    float Height { get; }
    Transform transform { get; }
    GameObject gameObject { get; }
}
