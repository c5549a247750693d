using System;
using ZensaLor;

/// <summary>
/// TestBench is a dummy advertising solution.  It is supposed to be flexible in order to facilitate all tests.
/// </summary>
public class AdvertisingHandlerTestBench : IAdvertisingHandler {

    #region Constructors
    #endregion

    #region Methods
    #region IAdvertisingHandler
    /// <summary>
    /// Dummy handler that reports every feature as supported and always cached, so the manager's
    /// flow can run with no SDK.
    /// </summary>
    public AdvertisingSystem AdvertisingSystem {
        get { return AdvertisingSystem.TestBench; }
    }

    public bool ShouldLoadHandler {
        get { return true; }
    }

    public void Setup() {

        Log.Debug(this, "Setup()");
    }

    public void Teardown() {
        Log.Debug(this, "Teardown()");
    }

    public bool SupportsInterstitals {
        get { return true; }
    }

    public bool SupportsVideos {
        get { return true; }
    }

    public bool SupportsMoreGames {
        get { return true; }
    }

    public void SetupForVideos() {
        Log.Debug(this, "SetupForVideos()");
    }

    public bool CanCacheVideoAd {
        get {
            Log.Debug(this, "CanCacheVideoAd: true");
            return true;
        }
    }

    // Can the handler show an advertising video?
    public bool IsVideoAvailable() {

        Log.Debug(this, "IsVideoAvailable()");

        return true;
    }

    // Obtain the reward amount for showing an advertising video.  This amount will later be passed to a delegate.
    // This is often necessary because the reward amount may be subject to change between the time an Ad is shown
    // and the user returns to the game.
    public RewardItem GetRewardItemForShowingVideo() {

        Log.Debug(this, "GetRewardAmountForShowingVideo()");

        // The reward is a fixed item, and a new instance is created on every call.
        return new RewardItem("Coins956");
    }

    // Show an advertising video
    public bool ShowVideo(Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler) {

        Log.Debug(this, "ShowVideo()");

        // The item is fetched before scheduling, so the callback receives the value from the
        // moment of showing.
        RewardItem rewardItem = GetRewardItemForShowingVideo();
        ActionUtils.CallNextFrame(this, () => {
            ActionUtils.TryCall<RewardItem>(processRewardItemForShowingVideoAndNotifyHandler, rewardItem);
        });

        return true;
    }

    public bool CanCacheInterstitials {
        get {
            Log.Debug(this, "CanCacheInterstitials: true");
            return true;
        }
    }

    // Does the handler currently have an Ad that is cached and available for the provided AdvertisingPoint?
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint) {

        Log.Debug(this, "HasCachedInterstitial(advertisingPoint: {0}): true", advertisingPoint);

        return true;
    }

    // Cache an Interstitial Advertisement to be shown later at a particular AdvertisingPoint.
    public void CacheInterstital(AdvertisingPoint advertisingPoint) {

        Log.Debug(this, "CacheInterstital(advertisingPoint: {0})", advertisingPoint);
    }

    // Show an Interstitial Advertisement for a given AdvertisingPoint.
    public bool ShowInterstitial(AdvertisingPoint advertisingPoint) {

        Log.Debug(this, "ShowInterstitial(advertisingPoint: {0})", advertisingPoint);

        return true;
    }

    public bool CanCacheMoreGames {
        get {
            Log.Debug(this, "CanCacheMoreGames: true");
            return true;
        }
    }

    public bool HasCachedMoreGames() {

        Log.Debug(this, "HasCachedMoreGames(): true");

        return true;
    }

    public void CacheMoreGames() {

        Log.Debug(this, "CacheMoreGames()");
    }

    public bool ShowMoreGames() {

        Log.Debug(this, "ShowMoreGames()");

        return true;
    }

    public void TurnOffAdvertising() {
        Log.Debug(this, "TurnOffAdvertising()");
    }
    #endregion

    #endregion
}
