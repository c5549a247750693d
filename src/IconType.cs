/// <summary>
/// The sprites the game shows for items, currencies, modes and prompts; a sprite is named as its icon.
/// </summary>
public enum IconType {
	None,
	Coins,
	Gems,
	CoinDoubler,
	Revive,
	WeaponBat,
	WeaponKatana,
	WeaponChainsaw,
	SkillJump,
	SkillMagnet,
	PowerupFireball,
	PowerupShield,
	GameModeEndless,
	GameModeTimeAttack,
	FacebookColored,
	TV,
	ZombieHeadBloody
}
