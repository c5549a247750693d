using System;
using UnityEngine;

/// <summary>
/// One store entry: icon, name, description and a button that sends the entry's action to the page.
/// It shows the entry again whenever it is shown and after every purchase.
/// </summary>
public class StoreItemDisplay : MonoBehaviour, IScrollableMenuElement
{
    /// <summary>
    /// Raised when a display's height changed.
    /// </summary>
    public static Action<StoreItemDisplay> OnItemsResized;
    /// <summary>
    /// Raised when a display's item was bought, so its hint is done.
    /// </summary>
    public static Action<StoreItemDisplay> OnHintArrowHidden;

    public UISprite _icon;
    public UILabel _nameLabel;
    public UILabel _descriptionLabel;
    public MenuPageButtonColored _button;
    public Vector2 _iconMaxDimensions = new Vector2(80f, 80f);
    public float _height = 100f;
    public float _lineHeight = 20f;

    public StoreItemWrapper StoreItemWrapper { get; private set; }

    /// <summary>
    /// Taller by a line for each line the description wraps onto.
    /// </summary>
    public float Height
    {
        get { return _height + Mathf.Max(0f, _descriptionLabel.relativeSize.y - 1f) * _lineHeight; }
    }

    public void Initialize(StoreItemWrapper storeItemWrapper)
    {
        StoreItemWrapper = storeItemWrapper;
        MenuPage page = GetComponentInParent<MenuPage>();
        _button.EventTarget = page != null ? page.gameObject : null;
        _button._functionName = "ItemButton_Click";
        _button.Context = (Action)storeItemWrapper.Execute;
        Refresh();
    }

    private void OnEnable()
    {
        PurchaseManager.OnTryPurchase += PurchaseManager_OnTryPurchase;
        if (StoreItemWrapper != null)
        {
            Refresh();
        }
    }

    private void OnDisable()
    {
        PurchaseManager.OnTryPurchase -= PurchaseManager_OnTryPurchase;
    }

    private void Refresh()
    {
        float height = Height;
        _icon.ChangeSprite(StoreItemWrapper.Icon, _iconMaxDimensions);
        _nameLabel.text = StoreItemWrapper.Name;
        _descriptionLabel.text = StoreItemWrapper.Description;
        _button._buttonLabel.text = StoreItemWrapper.Cost;
        if (height != Height)
        {
            ZensaLor.ActionUtils.TryCall(OnItemsResized, this);
        }
    }

    private void PurchaseManager_OnTryPurchase(object item, bool success)
    {
        if (StoreItemWrapper == null)
        {
            return;
        }
        Refresh();
        StoreItemWrapperItemType itemWrapper = StoreItemWrapper as StoreItemWrapperItemType;
        if (success && itemWrapper != null && item is ItemType && (ItemType)item == itemWrapper.ItemType)
        {
            ZensaLor.ActionUtils.TryCall(OnHintArrowHidden, this);
        }
    }
}
