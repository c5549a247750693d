/*
 * One instance in the scene is reached through a static reference, and Show logs an error and
 * returns when there is none. ShowInternal fills the labels, picks the buttons by style, shows or
 * hides the icon, stores the callback and pushes the page with ShowMenu. Any button hides the
 * page, then delivers the stored callback once.
 */
using System;
using UnityEngine;

/// <summary>
/// A modal dialog with a title, a message, an optional icon and Ok or Yes and No buttons; the
/// button pressed answers the callback (Ok and Yes with true, No with false). Message and title are
/// localization keys or ready text.
/// </summary>
public class MessageBox : MenuPageModalDialog
{
    #region Fields

    public UILabel _labelTitle;
    public UILabel _labelMessage;
    public UISprite _icon;
    /// <summary>
    /// Passed to ChangeSprite as the icon's largest size, 96 by 96 unless set otherwise.
    /// </summary>
    public Vector2 _iconMaxDimensions = new Vector2(96f, 96f);
    public MenuPageButtonColored _buttonOk;
    public MenuPageButtonColored _buttonYes;
    public MenuPageButtonColored _buttonNo;

    private static InactiveSingletonMonoBehaviorManager.InstanceReference<MessageBox> _instanceReference = new InactiveSingletonMonoBehaviorManager.InstanceReference<MessageBox>();
    /// <summary>
    /// Set on each show and cleared before the answer is delivered.
    /// </summary>
    private Action<bool> _callback;

    #endregion

    /// <summary>
    /// callback may be null; buttonYesText and buttonNoText replace the default keys BUTTON_YES and
    /// BUTTON_NO; a null icon hides the icon.
    /// </summary>
    public static void Show(string message, string title, MessageBoxButtonStyle buttonStyle, Action<bool> callback = null, string buttonYesText = null, string buttonNoText = null, IconType? icon = null)
    {
        if (!_instanceReference.HasInstance)
        {
            // With no instance the callback is never called, so a caller waiting for an answer
            // gets none.
            Log.Error(string.Empty, "No MessageBox in the scene to show: {0}", message);
            return;
        }
        _instanceReference.Instance.ShowInternal(message, title, buttonStyle, callback, buttonYesText, buttonNoText, icon);
    }

    private void ShowInternal(string message, string title, MessageBoxButtonStyle buttonStyle, Action<bool> callback, string buttonYesText, string buttonNoText, IconType? icon)
    {
        // A second Show before an answer replaces this, so the first caller is never answered.
        _callback = callback;
        // A null title or message becomes an empty string.
        _labelTitle.LocalizeText(title ?? string.Empty);
        _labelMessage.LocalizeText(message ?? string.Empty);
        // Ok shows only the Ok button; YesNo shows Yes and No.
        _buttonOk.gameObject.SetActive(buttonStyle == MessageBoxButtonStyle.Ok);
        _buttonYes.gameObject.SetActive(buttonStyle == MessageBoxButtonStyle.YesNo);
        _buttonNo.gameObject.SetActive(buttonStyle == MessageBoxButtonStyle.YesNo);
        _buttonOk._buttonLabel.LocalizeText("BUTTON_OK");
        _buttonYes._buttonLabel.LocalizeText(buttonYesText ?? "BUTTON_YES");
        _buttonNo._buttonLabel.LocalizeText(buttonNoText ?? "BUTTON_NO");
        _icon.gameObject.SetActive(icon.HasValue);
        if (icon.HasValue)
        {
            _icon.ChangeSprite(icon.Value, _iconMaxDimensions);
        }
        Log.Debug(this, "{0}: {1} [{2}]", _labelTitle.text, _labelMessage.text, buttonStyle);
        MenuPageManager.ShowMenu(name, false);
    }

    private void Answer(bool result)
    {
        // The callback is taken and cleared before hiding and calling, so a second click cannot
        // deliver it twice, and a Show made from within the callback keeps its own new callback.
        Action<bool> callback = _callback;
        _callback = null;
        Hide(MenuPageStackDirection.Back);
        Log.Debug(this, "Answered {0}", result);
        ZensaLor.ActionUtils.TryCall(callback, result);
    }

    private void ButtonOk_Click()
    {
        Answer(true);
    }

    private void ButtonYes_Click()
    {
        Answer(true);
    }

    private void ButtonNo_Click()
    {
        Answer(false);
    }
}
