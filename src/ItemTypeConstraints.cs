using System;

/// <summary>
/// Items held back from the player: the ITEM_TYPE_CONSTRAINTS setting lists them, comma-separated.
/// </summary>
public static class ItemTypeConstraints {
	
	public static bool GetIsConstrained(ItemType itemType) {
		string[] constrained = ZensaLor.StringExtensions.SplitByComma(SettingsManager.GetString("ITEM_TYPE_CONSTRAINTS", string.Empty));
		return Array.Exists(constrained, item => string.Equals(item, itemType.ToString(), StringComparison.OrdinalIgnoreCase));
	}
}
