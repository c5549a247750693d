/*
 * Runs a modal match setup dialog: it shows the selected weapon's first-level icon and cost and
 * the game mode icon, and opens weapon, game mode and power-up child panels. Each child panel gets
 * a callback that redraws this dialog. Play buys the weapon if needed, consumes one and hides with
 * a true result; Hide closes with false. On hide, the result goes to the Action<bool> that was
 * passed as this page's context.
 */
using UnityEngine;

public class MenuPageMainSetup : MenuPageModalDialog
{
    #region Inspector Serialized

    [SerializeField]
    public MenuPageSetupWeapons _panelWeapons;
    [SerializeField]
    public MenuPageSetupGameMode _panelGameMode;
    [SerializeField]
    public MenuPageSetupPowerUps _panelPowerUps;

    [SerializeField]
    public Vector2 _iconMaxDimensions;
    [SerializeField]
    public UISprite _iconWeapon;
    [SerializeField]
    public UISprite _iconGameMode;
    [SerializeField]
    public UILabel _labelWeaponCost;

    [SerializeField]
    public Transform _containerButtonWeapons;
    [SerializeField]
    public Transform _containerButtonGameMode;
    [SerializeField]
    public Transform _containerButtonPowerUps;
    #endregion

    #region Private Fields

    /// <summary>
    /// Read in OnAfterHide and passed to the context callback; set by the Play and Hide buttons.
    /// </summary>
    private bool _result;

    #endregion

    #region Private Methods

    /// <summary>
    /// Uses level 0 of the current match weapon. A cost of 0 shows COST_FREE. Otherwise the key is
    /// built from the uppercased currency type, so a currency type Coins gives
    /// LABEL_CURRENCY_COINS, formatted with the cost.
    /// </summary>
    private void Refresh()
    {
        ItemTypeData data = GameStatus.MatchWeapon.GetData();
        _iconWeapon.ChangeSprite(data.Levels[0].Icon, _iconMaxDimensions);
        if (data.Levels[0].Cost == 0)
        {
            _labelWeaponCost.LocalizeText("COST_FREE");
        }
        else
        {
            _labelWeaponCost.LocalizeText("LABEL_CURRENCY_" + data.Levels[0].CurrencyType.ToString().ToUpper(), false, false, data.Levels[0].Cost);
        }

        _iconGameMode.ChangeSprite(GameStatus.GameMode.GetIcon(), _iconMaxDimensions);
    }

    /// <summary>
    /// Returned as object so it can be passed as a child panel's context; a child that calls it
    /// makes this dialog redraw.
    /// </summary>
    private object GetChildContextMenuCallback()
    {
        System.Action callback = () => {
            Refresh();
        };
        return callback;
    }

    #endregion

    #region Public Methods

    #region Callbacks

    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);
        Refresh();
    }

    protected override void OnAfterHide(MenuPageStackDirection direction)
    {
        base.OnAfterHide(direction);
        // Casts the context to Action<bool> and hands it _result.
        ZensaLor.ActionUtils.TryCall((System.Action<bool>)Context, _result);

        MenuPageManager.HideToolbars(false);
    }

    #endregion

    #region EventHandlers

    /// <summary>
    /// If the weapon is not yet owned, a purchase of one is tried. When
    /// TryPurchaseOrPromptForCurrencyPack returns false, the method stops and the callback runs the
    /// click again if the later result is true. Once owned, one is consumed and the dialog closes
    /// with a true result.
    /// </summary>
    private void ButtonPlay_Click()
    {
        if (!SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchasedOrFullyUpgraded(GameStatus.MatchWeapon))
        {
            System.Action<bool> callback = result => {
                if (result)
                {
                    ButtonPlay_Click();
                }
            };
            if (!SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchaseOrPromptForCurrencyPack(GameStatus.MatchWeapon, 1, callback))
            {
                return;
            }
        }
        SingletonMonoBehaviour<PurchaseManager>.instance.TryConsume(GameStatus.MatchWeapon, 1);
        MenuPageManager.HideToolbars(false);
        Hide(MenuPageStackDirection.Forward);
        _result = true;
    }

    private void ButtonHide_Click()
    {
        MenuPageManager.HideToolbars(false);
        Hide(MenuPageStackDirection.Forward);
        _result = false;
    }

    /// <summary>
    /// Each child panel opens at the x position of its button and at y 0.
    /// </summary>
    private void ButtonWeapons_Click()
    {
        _panelWeapons.Show(MenuPageStackDirection.Forward, null, GetChildContextMenuCallback(), new Vector2(_containerButtonWeapons.localPosition.x, 0f));
    }

    private void ButtonGameMode_Click()
    {
        _panelGameMode.Show(MenuPageStackDirection.Forward, null, GetChildContextMenuCallback(), new Vector2(_containerButtonGameMode.localPosition.x, 0f));
    }

    private void ButtonPowerUps_Click()
    {
        _panelPowerUps.Show(MenuPageStackDirection.Forward, null, GetChildContextMenuCallback(), new Vector2(_containerButtonPowerUps.localPosition.x, 0f));
    }

    #endregion

    #region Properties

    /// <summary>
    /// The dialog loses focus while any of its three child panels is showing.
    /// </summary>
    public override bool HasFocus {
        get {
            return base.HasFocus && !_panelWeapons.IsShowing && !_panelGameMode.IsShowing && !_panelPowerUps.IsShowing;
        }
    }

    #endregion

    #endregion
}
