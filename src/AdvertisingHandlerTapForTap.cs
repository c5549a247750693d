/// <summary>
/// Tap for tap. Show interstitial.
/// http://www.tapfortap.com/sdk/tft-unity.php
/// </summary>
public class AdvertisingHandlerTapForTap : ITapForTapInterstitial, ITapForTapAppWall, IAdvertisingHandler {

    #region Fields
    /// <summary>
    /// Key handed to the SDK's initialize call in Setup.
    /// </summary>
    private const string TapForTapApiKey = "YOUR_TAPFORTAP_API_KEY";

    /// <summary>
    /// Guards Setup so the SDK is initialized and the listeners registered only on the first call.
    /// </summary>
    private bool _hasInitialized = false;
    /// <summary>
    /// Each request flag is set by a cache call and cleared when the ad is shown or fails, so only
    /// one request is out at a time.
    /// </summary>
    private bool _hasRequestedToCacheInterstitals = false;
    /// <summary>
    /// Set by CacheMoreGames and cleared by the app wall's OnShow or OnFail, so only one app wall
    /// request is out at a time.
    /// </summary>
    private bool _hasRequestedToCacheMoreGames = false;

    /// <summary>
    /// Set when the SDK reports a received interstitial and cleared when one is shown;
    /// HasCachedInterstitial returns it.
    /// </summary>
    private bool _hasCachedInterstitial = false;
    private bool _hasCachedMoreGames = false;

    #endregion

    #region Constructors

    #endregion

    #region Properties


    #endregion

    #region Methods

    #region IAdvertisingHandler
    public AdvertisingSystem AdvertisingSystem {
        get { return AdvertisingSystem.TapForTap; }
    }

    public bool ShouldLoadHandler {
        get { return true; }
    }

    /// <summary>
    /// Registers this object as both the interstitial and the app wall listener, so the SDK
    /// callbacks below drive the cache flags.
    /// </summary>
    public void Setup() {
        if (_hasInitialized == false) {
            _hasInitialized = true;

            Log.Debug(this, "Initializing Tap For Tap");
            global::TapForTap.initialize(TapForTapApiKey);
            global::TapForTap.setInterstitiallListener(this);
            global::TapForTap.setAppWallListener(this);
        }
        else {
            Log.Debug(this, "Already initialized");
        }
    }

    /// <summary>
    /// Only the listeners are removed: _hasInitialized stays true, so a later Setup call logs and
    /// does not register them again.
    /// </summary>
    public void Teardown() {
        global::TapForTap.setInterstitiallListener(null);
        global::TapForTap.setAppWallListener(null);
    }

    public bool SupportsInterstitals {
        get { return true; }
    }

    public bool SupportsVideos {
        get { return false; }
    }

    public bool SupportsMoreGames {
        get { return true; }
    }

    /// <summary>
    /// SupportsVideos is false, so the video members only log and return false or null.
    /// </summary>
    public void SetupForVideos() {
        Log.Debug(this, "Invalid call");
    }

    public bool IsVideoAvailable() {
        Log.Debug(this, "Invalid call");
        return false;
    }

    public RewardItem GetRewardItemForShowingVideo() {
        Log.Debug(this, "Invalid call");
        return null;
    }

    public bool ShowVideo(System.Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler) {
        Log.Debug(this, "Invalid call");
        return false;
    }

    public bool CanCacheInterstitials {
        get { return true; }
    }

    /// <summary>
    /// The point is ignored: one flag serves every AdvertisingPoint.
    /// </summary>
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint) {
        return _hasCachedInterstitial;
    }

    /// <summary>
    /// While a request is out or its ad is waiting to be shown, later calls do nothing.
    /// </summary>
    public void CacheInterstital(AdvertisingPoint advertisingPoint) {
        // The request flag stays set after OnReceive until the ad is shown, so calls made while an
        // ad is ready do not request another.
        if (_hasRequestedToCacheInterstitals == false) {
            _hasRequestedToCacheInterstitals = true;
            global::TapForTap.PrepareInterstitial();
        }
    }

    /// <summary>
    /// Shows without checking _hasCachedInterstitial and returns true whatever the SDK does. The
    /// unpause flag stops the manager from treating the return from the ad as a relaunch.
    /// </summary>
    public bool ShowInterstitial(AdvertisingPoint advertisingPoint) {
        AdvertisingManager.IgnoreNextApplicaitonUnpause();
        global::TapForTap.ShowInterstitial();
        return true;
    }

    public bool CanCacheMoreGames {
        get { return true; }
    }

    public bool HasCachedMoreGames() {
        return _hasCachedMoreGames;
    }

    /// <summary>
    /// When no wall is ready, a cache request is started and false is returned, so the caller can
    /// retry later.
    /// </summary>
    public bool ShowMoreGames() {
        if (_hasCachedMoreGames) {
            AdvertisingManager.IgnoreNextApplicaitonUnpause();
            global::TapForTap.ShowAppWall();
            return true;
        }
        else {
            Log.Warning(this, "Asking to show more games before it is ready...");
            CacheMoreGames();
            return false;
        }
    }

    public void CacheMoreGames() {
        if (_hasRequestedToCacheMoreGames == false) {
            _hasRequestedToCacheMoreGames = true;
            global::TapForTap.PrepareAppWall();
        }
    }

    public void TurnOffAdvertising() {

    }
    #endregion

    #region ITapForTapAppWall

    /// <summary>
    /// The request flag is left set, so CacheMoreGames does nothing while this wall waits to be
    /// shown.
    /// </summary>
    void ITapForTapAppWall.OnReceive() {
        _hasCachedMoreGames = true;
    }

    void ITapForTapAppWall.OnShow() {
        // Showing uses up the cached wall, so HasCachedMoreGames reports false until another wall
        // is received, and CacheMoreGames may ask for one again.
        _hasCachedMoreGames = false;
        _hasRequestedToCacheMoreGames = false;
    }

    void ITapForTapAppWall.OnTap() {
    }

    void ITapForTapAppWall.OnDismiss() {
    }

    /// <summary>
    /// A failure clears the request flag, so CacheMoreGames may ask the SDK again.
    /// </summary>
    void ITapForTapAppWall.OnFail(string reason) {
        Log.Warning(this, "Unable to cache More Games: {0}", reason);
        _hasRequestedToCacheMoreGames = false;
    }

    #endregion

    #region ITapForTapInterstitial

    /// <summary>
    /// Same flow as the app wall: receiving marks the interstitial ready, showing clears both
    /// flags, and a failure clears only the request flag.
    /// </summary>
    void ITapForTapInterstitial.OnReceive() {
        _hasCachedInterstitial = true;
    }

    void ITapForTapInterstitial.OnShow() {
        _hasCachedInterstitial = false;
        _hasRequestedToCacheInterstitals = false;
    }

    void ITapForTapInterstitial.OnTap() {
    }

    void ITapForTapInterstitial.OnDismiss() {
    }

    void ITapForTapInterstitial.OnFail(string reason) {
        Log.Warning(this, "Unable to cache Interstitial: {0}", reason);
        _hasRequestedToCacheInterstitals = false;
    }

    #endregion

    #endregion
}
