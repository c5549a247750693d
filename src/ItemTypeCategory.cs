/// <summary>
/// The category of an item type; the weapon setup accepts only Weapon.
/// </summary>
public enum ItemTypeCategory {
	None,
	Special,
	Weapon,
	Skill,
	Powerup
}
