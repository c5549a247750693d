/// <summary>
/// Every item the player can own: the specials, the weapons, the skills and the power-ups.
/// </summary>
public enum ItemType {
	None,
	CoinDoubler,
	Revive,
	WeaponBat,
	WeaponKatana,
	WeaponChainsaw,
	SkillJump,
	SkillMagnet,
	PowerupFireball,
	PowerupShield
}
