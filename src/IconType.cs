/// <summary>
/// The sprites the game shows for items, currencies and prompts; a sprite is named as its icon.
/// </summary>
public enum IconType {
	None,
	CoinDoubler,
	FacebookColored,
	TV,
	ZombieHeadBloody
}
