using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A page shown over the current one; while any dialog shows, IsDialogShowing is true.
/// </summary>
public class MenuPageModalDialog : MenuPage
{
    private static readonly List<MenuPageModalDialog> _dialogs = new List<MenuPageModalDialog>();

    public static bool IsDialogShowing
    {
        get { return _dialogs.Any(dialog => dialog != null && dialog.IsShowing); }
    }

    protected override void Awake()
    {
        base.Awake();
        _dialogs.RemoveAll(dialog => dialog == null);
        _dialogs.Add(this);
    }
}
