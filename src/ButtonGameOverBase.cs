/*
 * Lays out a vertical game-over card inside a container sprite: a top header and subheader, an
 * icon, a bottom header and subheader, and an optional button. Subclasses pass localization keys
 * or text and an icon to Refresh, which fills the labels and then calls Resize to stack them from
 * the top down. With animation, the content fades out, is swapped and resized, and then fades back
 * in. Awake has to run before Refresh because it builds the alpha list used for fading.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class ButtonGameOverBase : MonoBehaviour
{
	public UISprite _icon;
	
	public UISprite _container;
	
	public UILabel _labelHeaderTop;
	
	public UILabel _labelSubheaderTop;
	
	public UILabel _labelHeaderBottom;
	
	public UILabel _labelSubheaderBottom;
	
	public MenuPageButtonColored _button;
	
	public float _paddingEdges;
	
	public float _paddingElements;
	
	public float _paddingLabels;
	
	/// <summary>
	/// Added to half the total height when the top position is computed, so the default of -3
	/// shifts the whole stack down by 3.
	/// </summary>
	public float _paddingOffset = -3;
	
	public float _iconMaxHeight;
	
	private UIWidgetAlphaList _alphaList;
	
	public virtual void Awake()
	{
		_button.EventTarget = gameObject;
		_alphaList = new UIWidgetAlphaList();
		_alphaList.AddChildren(gameObject);
		// The container and button background are removed from the fade list, so only the content
		// dims while the frame stays fully visible.
		_alphaList.Remove(_container);
		_alphaList.Remove(_button._buttonBackground);
	}
	
	protected string GetLocalizedCost(int cost, CurrencyType currencyType)
	{
		// Builds the key from the uppercased enum name, so a currency value named X becomes
		// LABEL_CURRENCY_X, with cost as its format argument.
		return SingletonMonoBehaviour<LocalizationManager>.instance.GetEx("LABEL_CURRENCY_" + currencyType.ToString().ToUpper(), false, cost).text;
	}
	
	protected void Refresh(string headerTop, string subheaderTop, string headerBottom, string subheaderBottom, string buttonText, IconType icon, bool animate)
	{
		Action refresh = () =>
		{
			_labelHeaderTop.LocalizeText(headerTop ?? string.Empty);
			_labelSubheaderTop.LocalizeText(subheaderTop ?? string.Empty);
			_labelHeaderBottom.LocalizeText(headerBottom ?? string.Empty);
			_labelSubheaderBottom.LocalizeText(subheaderBottom ?? string.Empty);
			_button._buttonLabel.LocalizeText(buttonText ?? string.Empty);
			// A null button text becomes empty, and the button is hidden whenever its localized
			// label ends up empty.
			_button.gameObject.SetActive(!string.IsNullOrEmpty(_button._buttonLabel.text));
			_icon.ChangeSprite(icon, new Vector2(float.MaxValue, _iconMaxHeight));
		};
		if(animate)
		{
			// The collider stays off for the fade-out and is turned back on in the completion
			// handler, just before the content swap.
			_button.collider.enabled = false;
			// Fades to 0 over 0.3, then swaps the content and resizes, then fades back to 1 over
			// 0.3.
			_alphaList.AlphaTo(0.3f, 0.0f, false, true, GoEaseType.CircOut).setOnCompleteHandler(tween =>
			{
				_button.collider.enabled = true;
				refresh();
				Resize();
				_alphaList.AlphaTo(0.3f, 1.0f, false, true, GoEaseType.CircIn);
			});
		}
		else
		{
			_button.collider.enabled = true;
			refresh();
			Resize();
		}
	}
	
	private void Resize()
	{
		// The sum is two edge paddings, the label heights, label padding only when both labels of
		// a group are non-empty, element padding after the top group only when it has text, the
		// icon height, one element padding, and the bottom labels.
		float totalHeight = 0;
		
		float containerHeight = _container.transform.localScale.y;
		
		float headerTopSize;
		float subheaderTopSize;
		float headerBottomSize;
		float subheaderBottomSize;
		
		totalHeight += _paddingEdges * 2;
		float offsetY = 0;
		
		totalHeight += headerTopSize = _labelHeaderTop.CalculateScaledRelativeSize().y;
		
		totalHeight += subheaderTopSize = _labelSubheaderTop.CalculateScaledRelativeSize().y;
		totalHeight += headerTopSize > 0 && subheaderTopSize > 0 ? _paddingLabels : 0;
		
		totalHeight += headerTopSize > 0 || subheaderTopSize > 0 ? _paddingElements : 0;
		
		totalHeight += _icon.transform.localScale.y;
		
		totalHeight += _paddingElements;
		
		totalHeight += headerBottomSize = _labelHeaderBottom.CalculateScaledRelativeSize().y;
		
		totalHeight += subheaderBottomSize = _labelSubheaderBottom.CalculateScaledRelativeSize().y;
		totalHeight += headerBottomSize > 0 && subheaderBottomSize > 0 ? _paddingLabels : 0;
		
		// Example: container 200 and total 230 give an overflow of 30, so the icon is fitted to
		// its height minus 30 with unlimited width, and the total becomes 200.
		if(totalHeight > containerHeight)
		{
			float overHeight = totalHeight - containerHeight;
			totalHeight -= overHeight;
			_icon.ScaleRelativeToFit(new Vector2(float.MaxValue, _icon.transform.localScale.y - overHeight));
		}
		
		// Example: total 200, offset -3 and edge padding 10 put the top header at 87, and each
		// later element sits below the previous one by its height and padding.
		offsetY = totalHeight / 2 + _paddingOffset;
		
		offsetY -= _paddingEdges;
		
		_labelHeaderTop.transform.SetLocalPosition(y: offsetY);
		// Label padding is added only when both labels are present, so an empty header moves the
		// offset by its size of 0.
		offsetY -= headerTopSize > 0 && subheaderTopSize > 0 ? headerTopSize + _paddingLabels : headerTopSize;
		
		_labelSubheaderTop.transform.SetLocalPosition(y: offsetY);
		offsetY -= subheaderTopSize;
		offsetY -= headerTopSize > 0 || subheaderTopSize > 0 ? _paddingElements : 0;
		
		_icon.transform.SetLocalPosition(y: offsetY);
		// This uses the icon scale after any shrink above, so the bottom labels move up with it.
		offsetY -= _icon.transform.localScale.y;
		offsetY -= _paddingElements;
		
		_labelHeaderBottom.transform.SetLocalPosition(y: offsetY);
		offsetY -= headerBottomSize > 0 && subheaderBottomSize > 0 ? headerBottomSize + _paddingLabels : headerBottomSize;
		
		_labelSubheaderBottom.transform.SetLocalPosition(y: offsetY);
		offsetY -= subheaderBottomSize;
		
		offsetY -= _paddingEdges;
	}
}
