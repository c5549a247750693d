/// <summary>
/// Lists the kinds of advertisement: interstitial, video and more games.
/// </summary>
public enum AdvertisementType {
	Interstitial,
	Video,
	MoreGames
}
