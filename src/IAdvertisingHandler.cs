using System;

/// <summary>
/// One ad network: interstitials at advertising points, rewarded videos and a more games wall, each
/// with the caching the network supports.
/// </summary>
public interface IAdvertisingHandler {
	
	AdvertisingSystem AdvertisingSystem { get; }
	bool ShouldLoadHandler { get; }
	void Setup();
	void Teardown();
	void TurnOffAdvertising();
	
	bool SupportsInterstitals { get; }
	bool CanCacheInterstitials { get; }
	bool HasCachedInterstitial(AdvertisingPoint advertisingPoint);
	void CacheInterstital(AdvertisingPoint advertisingPoint);
	bool ShowInterstitial(AdvertisingPoint advertisingPoint);
	
	bool SupportsVideos { get; }
	void SetupForVideos();
	bool IsVideoAvailable();
	RewardItem GetRewardItemForShowingVideo();
	bool ShowVideo(Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler);
	
	bool SupportsMoreGames { get; }
	bool CanCacheMoreGames { get; }
	bool HasCachedMoreGames();
	void CacheMoreGames();
	bool ShowMoreGames();
}
