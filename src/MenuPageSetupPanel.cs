using UnityEngine;

/// <summary>
/// A panel of the match setup dialog: a choice is made with ButtonSelect_Click, and the Action the
/// panel was shown with is answered when it hides.
/// </summary>
public abstract class MenuPageSetupPanel : MenuPage
{
    protected abstract void Select(string choice);

    private void ButtonSelect_Click(string choice)
    {
        Select(choice);
        Hide(MenuPageStackDirection.Back);
    }

    private void ButtonHide_Click()
    {
        Hide(MenuPageStackDirection.Back);
    }

    protected override void OnAfterHide(MenuPageStackDirection direction)
    {
        base.OnAfterHide(direction);
        ZensaLor.ActionUtils.TryCall(Context as System.Action);
    }
}
