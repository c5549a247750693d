/*
 * Initialize clears each tab's element list and refills it through PopulateTab, which subclasses
 * override. It then sizes and stacks the tab's elements and opens the first tab. Showing a tab
 * activates only its content object and titles the page from the tab name. On request it also
 * re-sizes, re-stacks and re-enables the colliders. ChangeTab finds a tab by name and logs an
 * error for unknown names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A scrolling page with tabs; each tab's elements are stacked in its content object. Showing the
/// page with a tab name as its context opens that tab.
/// </summary>
public class MenuPageScrollableTabbed : MenuPageScroll
{
    #region Tab Configuration

    [System.Serializable]
    public class TabConfiguration
    {
        public string _name;
        public GameObject _content;
        public MenuPageButtonColored _button;

        public List<IScrollableMenuElement> Elements = new List<IScrollableMenuElement>();

        public float Height { get; private set; }

        public void RecalculateHeight(MenuPageScrollableTabbed page)
        {
            // Every element adds one padding, the last one included: two elements of height 40
            // with padding 10 give 100.
            Height = Elements.Sum(element => element.Height + page._itemPaddingItem);
        }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Order matters: the first entry is the tab shown after Initialize.
    /// </summary>
    public TabConfiguration[] _tabs = new TabConfiguration[0];
    public UILabel _titleLabel;
    public GameObject _tabBackButton;
    public ScrollableMenuCategoryHeader _categoryHeaderPrefab;
    public float _itemPaddingItem = 10f;

    #endregion

    public TabConfiguration CurrentTab { get; private set; }

    #region Lifecycle

    protected override void Initialize()
    {
        base.Initialize();
        foreach (TabConfiguration tab in _tabs)
        {
            // Clearing the list first keeps a repeated Initialize from listing elements twice.
            tab.Elements.Clear();
            PopulateTab(tab);
            tab.RecalculateHeight(this);
            RepositionTabElements(tab);
        }
        // With no tabs nothing is shown and CurrentTab stays null.
        if (_tabs.Length > 0)
        {
            ShowTabImmediate(_tabs[0], true);
        }
    }

    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);
        // Only a string context changes the tab; an unknown name leaves the current tab showing.
        if (Context is string)
        {
            ChangeTab((string)Context);
        }
    }

    #endregion

    #region Tabs

    public TabConfiguration GetTabConfiguration(string tabName)
    {
        // Names match exactly, including case; with duplicate names the first wins, and no match
        // gives null.
        return _tabs.FirstOrDefault(tab => tab._name == tabName);
    }

    public virtual void ChangeTab(string tabName)
    {
        TabConfiguration tab = GetTabConfiguration(tabName);
        if (tab == null)
        {
            Log.Error(this, "No tab named {0}", tabName);
            return;
        }
        ShowTabImmediate(tab, true);
    }

    /// <summary>
    /// Shows only this tab's contents and names the page after it.
    /// </summary>
    protected virtual void ShowTabImmediate(TabConfiguration tab, bool recalculateScrollContents)
    {
        foreach (TabConfiguration other in _tabs)
        {
            // Every other tab's content is deactivated, so exactly one tab shows.
            other._content.SetActive(other == tab);
        }
        CurrentTab = tab;
        // A tab named shop gives the key MENU_TAB_SHOP; ToUpper uses the current culture.
        _titleLabel.LocalizeText("MENU_TAB_" + tab._name.ToUpper());
        if (recalculateScrollContents)
        {
            tab.RecalculateHeight(this);
            RepositionTabElements(tab);
            // Must follow setting CurrentTab, since it walks the current tab's elements.
            SetupCollidersToDragContents();
        }
        Log.Debug(this, "Showing tab {0} with {1} elements", tab._name, tab.Elements.Count);
    }

    protected virtual void PopulateTab(TabConfiguration tab)
    {
    }

    protected ScrollableMenuCategoryHeader InstantiateHeader(TabConfiguration tab, string headerText)
    {
        ScrollableMenuCategoryHeader header = (ScrollableMenuCategoryHeader)Instantiate(_categoryHeaderPrefab);
        // Parenting to the tab content shows and hides the header with its tab, but the header is
        // not added to Elements, so the caller must add it for it to be stacked.
        header.transform.parent = tab._content.transform;
        // Setting the parent keeps the world scale, so the local scale is reset to the prefab's.
        header.transform.localScale = _categoryHeaderPrefab.transform.localScale;
        header._label.LocalizeText(headerText);
        header.gameObject.SetActive(true);
        return header;
    }

    /// <summary>
    /// Stacks the elements downwards from the top, each its height plus the padding below the last.
    /// </summary>
    protected void RepositionTabElements(TabConfiguration tab)
    {
        float offset = 0f;
        foreach (IScrollableMenuElement element in tab.Elements)
        {
            // With heights 40, 60 and any third, and padding 10, the elements sit at y 0, -50 and
            // -120.
            element.transform.SetLocalPosition(y: -offset);
            offset += element.Height + _itemPaddingItem;
        }
    }

    /// <summary>
    /// Turns on the colliders of the current tab's elements, so dragging any of them scrolls the tab.
    /// </summary>
    protected void SetupCollidersToDragContents()
    {
        foreach (IScrollableMenuElement element in CurrentTab.Elements)
        {
            // true includes colliders on inactive children.
            foreach (Collider collider in element.gameObject.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = true;
            }
        }
    }

    public virtual void AlignChildren()
    {
        // Inactive children are included, so hidden tabs are aligned too.
        foreach (UIAlign align in GetComponentsInChildren<UIAlign>(true))
        {
            align.Align();
        }
    }

    protected virtual void ButtonBack_Click()
    {
        MenuPageManager.ShowPreviousMenu();
    }

    #endregion
}
