/*
 * Every live toolbar registers in a static list on Awake, which also drops destroyed entries. Each
 * frame, a currency that is not being counted has its displayed value copied from PurchaseManager,
 * so the labels follow the real balance. While a count tween runs, that tween drives
 * DisplayedCoins or DisplayedGems instead. GetUpdateCurrencyBalanceTweenHandler builds the start
 * handler that launches those count tweens on every toolbar at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The toolbar with the coin and gem balances; its add button opens the store's packs while it is
/// enabled. A balance change can count up on it.
/// </summary>
public class MenuPageCurrencyBalance : MonoBehaviour
{
    /// <summary>
    /// Static so the tween handler can reach every toolbar; destroyed toolbars compare equal to
    /// null, so they are pruned in Awake and skipped in the handler.
    /// </summary>
    private static readonly List<MenuPageCurrencyBalance> _toolbars = new List<MenuPageCurrencyBalance>();

    public UILabel _coinsLabel;
    public UILabel _gemsLabel;
    public MenuPageButtonColored _buttonAdd;

    /// <summary>
    /// The latest count tween per currency; a newer one replaces the entry, and only a running one
    /// stops Update from resetting the displayed value.
    /// </summary>
    private readonly Dictionary<CurrencyType, AbstractGoTween> _countTweens = new Dictionary<CurrencyType, AbstractGoTween>();

    static MenuPageCurrencyBalance()
    {
        // The flag is static, so it starts true for every toolbar and turning it off affects them
        // all.
        ButtonEnabled = true;
    }

    public static bool ButtonEnabled { get; set; }

    /// <summary>
    /// Floats so a tween can move them through in-between values; Go.to looks them up by the names
    /// written in the handler below, so renaming breaks the count.
    /// </summary>
    public float DisplayedCoins { get; set; }
    public float DisplayedGems { get; set; }

    private void Awake()
    {
        _toolbars.RemoveAll(toolbar => toolbar == null);
        _toolbars.Add(this);
        // The button is pointed at this object and the method name ButtonAdd_Click, which must
        // match the method below.
        _buttonAdd.EventTarget = gameObject;
        _buttonAdd._functionName = "ButtonAdd_Click";
    }

    private void Update()
    {
        PurchaseManager purchaseManager = SingletonMonoBehaviour<PurchaseManager>.instance;
        if (!IsCounting(CurrencyType.Coins))
        {
            DisplayedCoins = purchaseManager.GetCurrencyBalance(CurrencyType.Coins);
        }
        if (!IsCounting(CurrencyType.Gems))
        {
            DisplayedGems = purchaseManager.GetCurrencyBalance(CurrencyType.Gems);
        }
        // N0 rounds to no decimals with group separators, so a mid-count value of 1234.6 shows as
        // 1,235 in an English culture.
        _coinsLabel.text = DisplayedCoins.ToString("N0");
        _gemsLabel.text = DisplayedGems.ToString("N0");
        // Disabling the collider stops clicks; ButtonAdd_Click also checks the flag again.
        _buttonAdd.collider.enabled = ButtonEnabled;
    }

    private bool IsCounting(CurrencyType currencyType)
    {
        AbstractGoTween tween;
        return _countTweens.TryGetValue(currencyType, out tween) && tween.state == GoTweenState.Running;
    }

    private void ButtonAdd_Click()
    {
        if (ButtonEnabled)
        {
            MenuPageScrollStore.TryShowAtStoreProductsTab();
        }
    }

    /// <summary>
    /// A tween start handler that credits the amount when asked and counts every toolbar's balance
    /// up to it over the duration, with a sound when asked.
    /// </summary>
    public static Action<AbstractGoTween> GetUpdateCurrencyBalanceTweenHandler(CurrencyType currencyType, int amount, float duration, bool incrementBalance, bool playSound)
    {
        // The handler ignores the tween passed in and is meant for setOnStartHandler, so the
        // credit and the count happen when that tween starts, not when this method is called.
        return tween =>
        {
            PurchaseManager purchaseManager = SingletonMonoBehaviour<PurchaseManager>.instance;
            if (incrementBalance)
            {
                purchaseManager.IncrementCurrencyBalance(currencyType, amount);
            }
            if (playSound)
            {
                AudioController.Play("MenuCurrencyCount");
            }
            foreach (MenuPageCurrencyBalance toolbar in _toolbars)
            {
                if (toolbar != null)
                {
                    string property = currencyType == CurrencyType.Coins ? "DisplayedCoins" : "DisplayedGems";
                    // The count runs from the toolbar's displayed value to the balance read now,
                    // after any increment. With a balance of 100 and an amount of 50, the label
                    // counts from 100 to 150 over the duration.
                    toolbar._countTweens[currencyType] = Go.to(toolbar, duration, new GoTweenConfig().floatProp(property, purchaseManager.GetCurrencyBalance(currencyType)));
                }
            }
        };
    }
}
