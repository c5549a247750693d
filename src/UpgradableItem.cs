using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The upgradable items of one category, read from the item data.
/// </summary>
public class UpgradableItem {
	
	private static readonly List<UpgradableItem> _all = new List<UpgradableItem>();
	
	public static readonly UpgradableItem Skill = new UpgradableItem(ItemTypeCategory.Skill);
	
	private List<ItemType> _items;
	
	private UpgradableItem(ItemTypeCategory category) {
		Category = category;
		_all.Add(this);
	}
	
	public ItemTypeCategory Category { get; private set; }
	
	public IList<ItemType> Items {
		get {
			if(_items == null) {
				_items = ((ItemType[])System.Enum.GetValues(typeof(ItemType))).Where(item => item.GetCategory() == Category && item.GetIsUpgradable()).ToList();
			}
			return _items;
		}
	}
	
	/// <summary>
	/// Reads every category's items again, as after the item data or the progress changed.
	/// </summary>
	public static void RefreshAll() {
		foreach(UpgradableItem upgradableItem in _all) {
			upgradableItem._items = null;
		}
	}
}
