using UnityEngine;

/// <summary>
/// Helpers for NGUI widgets and the UI root.
/// </summary>
public static class UIExtensions {
	
	/// <summary>
	/// The size in local units a sprite takes before it is fitted.
	/// </summary>
	public const float SPRITE_SIZE = 128f;
	
	#region UILabel
	
	public static void LocalizeText(this UILabel label, string key, bool withLineFeeds = true, bool toUpper = false, params object[] args) {
		string text = SingletonMonoBehaviour<LocalizationManager>.instance.GetEx(key, withLineFeeds, args).text;
		label.text = toUpper ? text.ToUpper() : text;
	}
	
	/// <summary>
	/// The size of the label's text scaled by its font size; zero when it has no text.
	/// </summary>
	public static Vector2 CalculateScaledRelativeSize(this UILabel label) {
		Vector2 size = label.relativeSize;
		return new Vector2(size.x * label.transform.localScale.x, size.y * label.transform.localScale.y);
	}
	
	/// <summary>
	/// Shrinks the font so the text fits on one line of the given width.
	/// </summary>
	public static void ShrinkToFitLineWidth(this UILabel label, int lineWidth) {
		float width = label.CalculateScaledRelativeSize().x;
		if(width > lineWidth && width > 0f) {
			label.transform.localScale = label.transform.localScale * (lineWidth / width);
		}
	}
	
	#endregion
	
	#region UISprite
	
	/// <summary>
	/// Shows the icon's sprite at its own size, then fits it to the maximum dimensions.
	/// </summary>
	public static void ChangeSprite(this UISprite sprite, IconType icon, Vector2 maxDimensions) {
		sprite.spriteName = icon.ToString();
		sprite.transform.localScale = new Vector3(SPRITE_SIZE, SPRITE_SIZE, 1f);
		sprite.ScaleRelativeToFit(maxDimensions);
	}
	
	/// <summary>
	/// Scales the sprite, keeping its aspect, to the largest size within the maximum dimensions.
	/// </summary>
	public static void ScaleRelativeToFit(this UISprite sprite, Vector2 maxDimensions) {
		Vector3 scale = sprite.transform.localScale;
		if(scale.x <= 0f || scale.y <= 0f) {
			return;
		}
		float factor = Mathf.Min(maxDimensions.x / scale.x, maxDimensions.y / scale.y);
		sprite.transform.localScale = new Vector3(scale.x * factor, scale.y * factor, scale.z);
	}
	
	/// <summary>
	/// Shows the number in the sprite's label while it is above zero, else hides the sprite.
	/// </summary>
	public static void ShowNotifierNumber(this UISprite sprite, int number) {
		sprite.gameObject.SetActive(number > 0);
		UILabel[] labels = sprite.GetComponentsInChildren<UILabel>(true);
		if(labels.Length > 0) {
			labels[0].text = number.ToString();
		}
	}
	
	#endregion
	
	#region UIRoot
	
	/// <summary>
	/// The screen in the root's units: its active height, and the width at the screen's aspect.
	/// </summary>
	public static Vector2 GetScaledScreenDimensions(this UIRoot root) {
		float height = root.activeHeight;
		return new Vector2(height * Screen.width / Screen.height, height);
	}
	
	#endregion
	
	#region Atlases
	
	public static void UnloadTexture(this UIAtlas atlas) {
		atlas.spriteMaterial.mainTexture = null;
	}
	
	public static void ReloadTexture(this UIAtlas atlas, string textureName) {
		atlas.spriteMaterial.mainTexture = (Texture)Resources.Load(textureName, typeof(Texture));
	}
	
	public static void UnloadTexture(this UIFont font) {
		font.material.mainTexture = null;
	}
	
	public static void ReloadTexture(this UIFont font, string textureName) {
		font.material.mainTexture = (Texture)Resources.Load(textureName, typeof(Texture));
	}
	
	#endregion
}
