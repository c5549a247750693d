using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows the menu pages below it by name, keeps the pages that were left for going back, and shows
/// or hides the toolbars.
/// </summary>
public class MenuPageManager : SingletonMonoBehaviour<MenuPageManager>
{
    #region Fields

    public string _startMenuName = "Main";
    public GameObject[] _toolbars = new GameObject[0];

    private List<MenuPage> _pages = new List<MenuPage>();
    private readonly Stack<MenuPage> _previousMenus = new Stack<MenuPage>();
    private MenuPage _currentMenu;

    #endregion

    #region Unity Methods

    protected override void Awake()
    {
        base.Awake();
        _pages = GetComponentsInChildren<MenuPage>(true).ToList();
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(_startMenuName))
        {
            ShowMenu(_startMenuName);
        }
    }

    #endregion

    #region Static Interface

    /// <summary>
    /// Shows the named page with a context; unless told otherwise the current page hides and is
    /// remembered for going back. A page shown over the current one, such as a dialog, leaves it showing.
    /// </summary>
    public static void ShowMenu(string menuName, bool hideCurrentMenu = true, object context = null)
    {
        instance.ShowMenuInternal(menuName, hideCurrentMenu, context);
    }

    /// <summary>
    /// Hides the current page and shows the one it was reached from.
    /// </summary>
    public static void ShowPreviousMenu()
    {
        MenuPageManager manager = instance;
        if (manager._previousMenus.Count == 0)
        {
            return;
        }
        MenuPage previous = manager._previousMenus.Pop();
        if (manager._currentMenu != null)
        {
            manager._currentMenu.Hide(MenuPageStackDirection.Back);
        }
        manager._currentMenu = previous;
        previous.Show(MenuPageStackDirection.Back, null, previous.Context);
    }

    /// <summary>
    /// Hides the current page and forgets the way back, as when play starts.
    /// </summary>
    public static void HideCurrentMenu()
    {
        MenuPageManager manager = instance;
        if (manager._currentMenu != null)
        {
            manager._currentMenu.Hide(MenuPageStackDirection.Forward);
        }
        manager._currentMenu = null;
        manager._previousMenus.Clear();
    }

    public static T GetMenuPageInstance<T>() where T : MenuPage
    {
        return instance._pages.OfType<T>().FirstOrDefault();
    }

    public static void HideToolbars(bool hide)
    {
        foreach (GameObject toolbar in instance._toolbars)
        {
            toolbar.SetActive(!hide);
        }
    }

    public static string CurrentMenuMusicTrackName
    {
        get
        {
            MenuPage current = instance != null ? instance._currentMenu : null;
            return current != null ? current.MusicTrackName : null;
        }
    }

    public static Dictionary<string, object> GetCurrentMenuDetails()
    {
        MenuPage current = instance._currentMenu;
        return new Dictionary<string, object>() {
            { "Menu", current != null ? current.name : string.Empty }
        };
    }

    #endregion

    #region Internal

    private void ShowMenuInternal(string menuName, bool hideCurrentMenu, object context)
    {
        MenuPage page = _pages.FirstOrDefault(p => p.name == menuName);
        if (page == null)
        {
            Log.Error(this, "No menu page named {0}", menuName);
            return;
        }
        if (hideCurrentMenu)
        {
            if (_currentMenu != null && _currentMenu != page && _currentMenu.IsShowing)
            {
                _previousMenus.Push(_currentMenu);
                _currentMenu.Hide(MenuPageStackDirection.Forward);
            }
            _currentMenu = page;
        }
        page.Show(MenuPageStackDirection.Forward, null, context);
        string musicTrackName = page.MusicTrackName;
        if (hideCurrentMenu && !string.IsNullOrEmpty(musicTrackName) && AudioController.IsMusicEnabled() && !AudioController.IsPlaying(musicTrackName))
        {
            AudioController.PlayMusic(musicTrackName);
        }
    }

    #endregion
}
