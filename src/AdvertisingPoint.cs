/// <summary>
/// The places in the game where an advertisement may show; the names are the networks' placement ids.
/// </summary>
public enum AdvertisingPoint {
	game_launch,
	game_relaunch,
	main_menu,
	more_games
}
