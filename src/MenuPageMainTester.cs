/*
 * An edit-mode test page that opens the match setup dialog and, on each close, waits 1 second and
 * opens it again, whatever result it returned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuPageMainTester : MenuPage
{
    #region Inspector Fields

    [SerializeField]
    public MenuPageMainSetup _panelSetup;

    #endregion
 
    #region Methods

    #region Callbacks

    protected override void OnAfterShow(MenuPageStackDirection direction)
    {
        base.OnAfterShow(direction);

        System.Action<bool> callback = OnMatchSetupHide;
        _panelSetup.Show(direction, null, callback);
    }

    #endregion

    #region EventHandlers

    private void OnMatchSetupHide(bool play)
    {
        System.Action<bool> callback = OnMatchSetupHide;
        ZensaLor.ActionUtils.CallDelayed(this, 1f, () =>
        {
            _panelSetup.Show(MenuPageStackDirection.Forward, null, callback);
        });
    }
 
    #endregion
 
    #endregion
}
