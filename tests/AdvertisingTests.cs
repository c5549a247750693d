using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using Xunit;

public class AdvertisingTests : HostTest
{
	/// <summary>The managers with the ad networks chosen, once the (unreachable) settings update is over.</summary>
	private static PurchaseManager Ads(string interstitial, string video = "None", string moreGames = "None")
	{
		SettingsManager.SetString("ADVERTISING_SYSTEM_INTERSTITIAL", interstitial);
		SettingsManager.SetString("ADVERTISING_SYSTEM_VIDEO", video);
		SettingsManager.SetString("ADVERTISING_SYSTEM_MORE_SCREEN", moreGames);
		// Backdates the install by one day (86400 s), so an install delay of up to a day is
		// already over; the delay test later sets 2 × 86400 = 172800 s, which is not.
		SettingsManager.SetInt("INSTALLED_DATE", EvlanixMath.GetUTCNowSeconds() - 86400);
		PurchaseManager purchases = Managers();
		// Gives the startup coroutines a tenth of a simulated second to run before the test calls
		// in.
		Host.Run(0.1f);
		return purchases;
	}

	private static int Count(string text)
	{
		// Counts lines that contain the text anywhere, not exact matches; the lock guards the
		// shared list while it is searched.
		lock(Host.Output) return Host.Output.FindAll(line => line.Contains(text)).Count;
	}

	[Fact]
	public void InterstitialsFollowTheDelayFrequencyAndSettings()
	{
		SettingsManager.SetRemoteSettings("{\"ADVERTISING_INTERSTITIAL_SHOW_FREQUENCY\": 2}");
		Ads("TestBench");
		const string mainMenuShown = "ShowInterstitial(advertisingPoint: main_menu)";

		// The first show is delayed: nothing is logged after 2.9 s, and it is logged by 3.1 s.
		Assert.True(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu));
		Host.Run(2.9f);
		Assert.Equal(0, Count(mainMenuShown));
		Host.Run(0.2f);
		Assert.Equal(1, Count(mainMenuShown));

		// Right after a show, another unforced main_menu request is refused, while a different
		// point and a forced request still go through; the forced one is logged at once, making
		// two.
		Assert.False(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu));
		Assert.True(AdvertisingManager.ShowInterstitial(AdvertisingPoint.game_launch));
		Assert.True(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu, true));
		Assert.Equal(2, Count(mainMenuShown));

		// IS_PAID_APP refuses unforced requests but lets forced ones through; ADVERTISING_ENABLED
		// set to 0 refuses as well and logs TurnOffAdvertising.
		SettingsManager.SetInt("IS_PAID_APP", 1);
		Assert.False(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu));
		Assert.True(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu, true));
		SettingsManager.SetInt("ADVERTISING_ENABLED", 0);
		Assert.False(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu));
		Assert.True(Logged("TurnOffAdvertising()"));
		SettingsManager.SetInt("ADVERTISING_ENABLED", 1);
		SettingsManager.SetInt("IS_PAID_APP", 0);

		// 172800 s is more than the one day since the backdated install, so the request is refused
		// and the delay is logged in seconds.
		SettingsManager.SetInt("ADVERTISING_INTERSTITIAL_DELAY_FROM_GAME_INSTALL", 2 * 86400);
		Assert.False(AdvertisingManager.ShowInterstitial(AdvertisingPoint.game_launch));
		Assert.True(Logged("because of delay(172800 seconds) in advertising from game install"));

		// Over 5.1 more seconds the manager is expected to cache main_menu again at least twice.
		Host.Run(5.1f);
		Assert.True(Count("CacheInterstital(advertisingPoint: main_menu)") >= 2);
	}

	[Fact]
	public void NoInterstitialWhileAPurchaseIsProcessing()
	{
		// With this store handler the purchase is still processing right after TryPurchase, so
		// both shows, even the forced one, return false; products[1] needs at least two products
		// loaded within 0.5 s.
		SettingsManager.SetString("STORE_HANDLER", "ChinaMobileSMSStoreHandler");
		PurchaseManager purchases = Ads("TestBench");
		StoreProduct[] products = null;
		purchases.LoadProducts(loaded => products = loaded);
		Host.Run(0.5f);
		Assert.True(purchases.TryPurchase(products[1]));
		Assert.False(AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu, true));
		Assert.False(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, null));
	}

	[Fact]
	public void InterstitialAfterCachedShowsOnceCachedOrGivesUpAndAlwaysCallsBack()
	{
		SettingsManager.SetRemoteSettings("{\"ADVERTISING_INTERSTITIAL_SHOW_FREQUENCY\": 1}");
		Ads("PlayHaven");
		int callbacks = 0;
		// With PlayHaven the callback runs within 0.2 s, once the point is cached, and the
		// interstitial itself is logged within the next 3.5 s.
		Assert.True(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, () => callbacks++));
		Host.Run(0.2f);
		Assert.Equal(1, callbacks);
		Assert.True(Logged("Cached advertising point main_menu for system PlayHaven"));
		Host.Run(3.5f);
		Assert.True(Logged("Ads: Upsight content main_menu"));

		// The new network is in use after 1.2 s of simulated time; each cached show prepares a
		// fresh interstitial, so two shows give two prepare lines.
		SettingsManager.SetString("ADVERTISING_SYSTEM_INTERSTITIAL", "TapForTap");
		Host.Run(1.2f);
		Assert.True(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, () => callbacks++));
		Host.Run(0.2f);
		Assert.Equal(2, callbacks);
		Host.Run(1.1f);
		Assert.True(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, () => callbacks++));
		Host.Run(0.2f);
		Assert.Equal(3, callbacks);
		Assert.Equal(2, Count("Ads: TapForTap prepare interstitial"));

		// With a fail reason TapForTap never caches, yet the callback still runs, only after the 5
		// second timeout: none by 4.8 s, one by 5.2 s.
		TapForTap.FailReason = "No fill";
		try
		{
			Assert.True(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, () => callbacks++));
			Host.Run(4.8f);
			Assert.Equal(3, callbacks);
			Host.Run(0.4f);
			Assert.Equal(4, callbacks);
		}
		finally
		{
			TapForTap.FailReason = null;
		}
		Assert.True(Logged("Timed out after 5 seconds while trying to cache advertising point main_menu for advertising system TapForTap"));
		// Once the fail reason is cleared, caching works again and the callback comes within 0.2
		// s.
		Assert.True(AdvertisingManager.ShowInterstitialAfterCached(AdvertisingPoint.main_menu, () => callbacks++));
		Host.Run(0.2f);
		Assert.Equal(5, callbacks);
	}

	[Theory]
	[InlineData("TestBench", null, 956)]
	[InlineData("ApplifierImpact", "Coins300", 300)]
	[InlineData("ApplifierImpact", "Unknown", 200)]
	[InlineData("AdColony", null, 250)]
	[InlineData("AdColony", "Unknown", 200)]
	public void RewardedVideosGiveTheirRewardOrFallBackToCoins200(string network, string rewardName, int coins)
	{
		PurchaseManager purchases = Ads("None", network);
		if(rewardName != null)
		{
			UnityAds.setRewardItemKey(rewardName);
			AdColony.RewardName = rewardName;
		}
		var finished = new List<RewardItem>();
		AdvertisingManager.OnVideoFinished = finished.Add;
		try
		{
			Assert.True(AdvertisingManager.IsVideoAdvertisingEnabled);
			Assert.True(AdvertisingManager.ShowVideo());
			Host.Run(0.1f);
		}
		finally
		{
			// Puts back the defaults that the other rows rely on: no UnityAds key and Coins250 for
			// AdColony.
			UnityAds.setRewardItemKey(null);
			AdColony.RewardName = "Coins250";
			AdvertisingManager.OnVideoFinished = null;
		}
		Assert.Equal(coins, purchases.GetCurrencyBalance(CurrencyType.Coins));
		// The listener gets exactly one reward item, carrying the same quantity that was paid.
		Assert.Equal(coins, Assert.Single(finished).Quantity);
		Assert.True(Logged("AnalyticsManager: Event Show Video"));
	}

	[Fact]
	public void WithNoVideoTheListenersGetNull()
	{
		Ads("None", "ChartBoost");
		var finished = new List<RewardItem>();
		AdvertisingManager.OnVideoFinished = finished.Add;
		// ChartBoost offers no video here, so ShowVideo returns false and the listener gets a
		// single null at once, with no simulated time run.
		Assert.False(AdvertisingManager.ShowVideo());
		AdvertisingManager.OnVideoFinished = null;
		Assert.Null(Assert.Single(finished));
	}

	[Fact]
	public void ASkippedVideoPaysNothing()
	{
		PurchaseManager purchases = Ads("None", "ApplifierImpact");
		var finished = new List<RewardItem>();
		AdvertisingManager.OnVideoFinished = finished.Add;
		// A skipped video still reports once, with null, and pays nothing.
		UnityAds.Skipped = true;
		try
		{
			Assert.True(AdvertisingManager.ShowVideo());
			Host.Run(0.1f);
		}
		finally
		{
			UnityAds.Skipped = false;
			AdvertisingManager.OnVideoFinished = null;
		}
		Assert.Null(Assert.Single(finished));
		Assert.Equal(0, purchases.GetCurrencyBalance(CurrencyType.Coins));
	}

	[Fact]
	public void MoreGamesShowThroughTheChosenNetworkAndTapForTapAsksFirst()
	{
		Ads("None", "None", "TapForTap");
		// The first request comes before TapForTap's app wall is ready, so it is logged and one
		// prepare happens within 5.5 s; the next request shows the wall and prepares another.
		Assert.True(AdvertisingManager.ShowMoreGames());
		Assert.True(Logged("Asking to show more games before it is ready"));
		Host.Run(5.5f);
		Assert.Equal(1, Count("Ads: TapForTap prepare app wall"));
		Assert.True(AdvertisingManager.ShowMoreGames());
		Host.Run(0.1f);
		Assert.Equal(1, Count("Ads: TapForTap app wall"));
		Assert.True(AdvertisingManager.ShowMoreGames());
		Host.Run(0.1f);
		Assert.Equal(2, Count("Ads: TapForTap prepare app wall"));

		// Changing the setting switches the more-games network at once, with no restart.
		SettingsManager.SetString("ADVERTISING_SYSTEM_MORE_SCREEN", "ChartBoost");
		Assert.True(AdvertisingManager.ShowMoreGames());
		Host.Run(0.1f);
		Assert.True(Logged("ChartboostManager_didShowMoreAppsEvent"));
	}

	[Fact]
	public void RelaunchInterstitialShowsOnResumeUnlessTheAdPausedTheGame()
	{
		// The first pause and resume shows the relaunch interstitial within 3.5 s. The pause that
		// follows the video does not count as a relaunch, but a later pause and resume does.
		SettingsManager.SetRemoteSettings("{\"ADVERTISING_INTERSTITIAL_SHOW_FREQUENCY\": 1}");
		Ads("TestBench", "TestBench");
		Host.Run(2f);
		Host.Pause(true);
		Host.Pause(false);
		Host.Run(3.5f);
		Assert.Equal(1, Count("ShowInterstitial(advertisingPoint: game_relaunch)"));

		Assert.True(AdvertisingManager.ShowVideo());
		Host.Run(2f);
		Host.Pause(true);
		Host.Pause(false);
		Assert.Equal(1, Count("ShowInterstitial(advertisingPoint: game_relaunch)"));
		Host.Run(2f);
		Host.Pause(true);
		Host.Pause(false);
		Assert.Equal(2, Count("ShowInterstitial(advertisingPoint: game_relaunch)"));
	}

	[Fact]
	public void PlayHavenRemembersCachedPlacementsUntilShownAndOpenClikNeverLoads()
	{
		// Caching finishes only after a host frame, and showing uses the cached placement up.
		var playHaven = new AdvertisingHandlerPlayHaven();
		playHaven.Setup();
		playHaven.CacheInterstital(AdvertisingPoint.main_menu);
		Assert.False(playHaven.HasCachedInterstitial(AdvertisingPoint.main_menu));
		Host.Frame();
		Assert.True(playHaven.HasCachedInterstitial(AdvertisingPoint.main_menu));
		Assert.True(playHaven.ShowInterstitial(AdvertisingPoint.main_menu));
		Assert.False(playHaven.HasCachedInterstitial(AdvertisingPoint.main_menu));
		// A preload event naming no AdvertisingPoint is logged as unknown; the event is then
		// cleared so that it cannot fire into later tests.
		UpsightManager.contentPreloadSucceededEvent("not_a_point");
		Assert.True(Logged("Unknown advertising point not_a_point"));
		UpsightManager.contentPreloadSucceededEvent = null;

		// OpenClik handlers are never loaded, so even a forced show finds no handler and logs that
		// within 3.1 s.
		Ads("OpenClik", "OpenClik", "OpenClik");
		Assert.True(Logged("Not loading advertising handler of type AdvertisingHandlerOpenClik"));
		AdvertisingManager.ShowInterstitial(AdvertisingPoint.game_launch, true);
		Host.Run(3.1f);
		Assert.True(Logged("Unable to show interstitial for advertising point: game_launch, no handler found"));
	}
}
