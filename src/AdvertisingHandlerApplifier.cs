/*
 * Puts the UnityAds video SDK behind IAdvertisingHandler, offering rewarded videos only;
 * interstitial and more-games calls log an error and return false or nothing. SetupForVideos has
 * to run first: on its first call it configures and instantiates the SDK prefab, registers the
 * completion delegate and sets the reward item key. ShowVideo stores the caller's callback and
 * starts playback. The completion delegate then either hands that callback a RewardItem or, on a
 * skip, drops it and tells AdvertisingManager.OnVideoFinished with null. Teardown unregisters the
 * delegate.
 */
using System;
using UnityEngine;
using ZensaLor;

public class AdvertisingHandlerApplifier : IAdvertisingHandler
{
    private bool _hasInitialized = false;
    /// <summary>
    /// Holds the callback given to ShowVideo until the completion delegate consumes it; it is
    /// cleared before being invoked, so a later completion does not reuse it.
    /// </summary>
    private Action<RewardItem> _processRewardItemForShowingVideoAndNotifyCallback;
    /// <summary>
    /// Fallback reward key: set in SetupForVideos, then replaced by any non-empty key the SDK
    /// reports in GetRewardItemForShowingVideo.
    /// </summary>
    private string _defaultRewardItemKey;
    
    public AdvertisingSystem AdvertisingSystem { get { return AdvertisingSystem.ApplifierImpact; } }
    public bool ShouldLoadHandler { get { return true; } }
    
    // IAdvertisingHandler implementation
    public void Setup()
    {
    }
    
    public void Teardown()
    {
        UnityAds.setVideoCompletedDelegate( null );
    }
    
    #region interstitials
    public bool SupportsInterstitals { get { return false; } }
    #endregion
    
    #region video
    public bool SupportsVideos { get { return true; } }
    
    public bool SupportsMoreGames { get { return false; } }
    
    public void SetupForVideos()
    {
		// Later calls only log, so the prefab is instantiated and the delegate registered once per
		// handler instance.
		if ( !_hasInitialized )
		{
            _hasInitialized = true;
     
	        Log.Debug(this, "Initializing UnityAds using game id: {0}", "YOUR_UNITYADS_GAME_ID");
	        
            var unityAdsPrefab = AdvertisingManager.instance.GetPrefabUnityAds();
            // The prefab fields are set before the prefab is passed to InstantiteAdManagerPrefab.
            unityAdsPrefab.debugModeEnabled = Debug.isDebugBuild;
	        unityAdsPrefab.gameIdForIOS = "YOUR_UNITYADS_GAME_ID";
	        unityAdsPrefab.gameIdForAndroid = "YOUR_UNITYADS_GAME_ID";
            AdvertisingManager.instance.InstantiteAdManagerPrefab( unityAdsPrefab );
            // _defaultRewardItemKey null or empty when it should be Coins200 
            _defaultRewardItemKey = "Coins200";
            // This delegate is the only path that consumes the stored ShowVideo callback; Teardown
            // clears it.
            UnityAds.setVideoCompletedDelegate( ApplifierImpactManager_OnCompletedVideoWithRewardItemKey );
            UnityAds.setRewardItemKey( _defaultRewardItemKey );
        } 
		else
		{
			Log.Debug(this, "Video already initialized");
		}
    }
    
    // UnityAds
    public bool CanCacheVideoAd { get { return true; } }

    /// <summary>
    /// Determines if a video ad is available to be shown.
    /// </summary>
    /// <returns><c>true</c> if a video ad is available to be shown; otherwise <c>false</c>.</returns>
    public bool IsVideoAvailable()
    {
        return UnityAds.canShow() && UnityAds.canShowAds();
    }
    
    public RewardItem GetRewardItemForShowingVideo()
    {
		string rewardItemKey = string.Empty;
		if ( !Application.isEditor )
		{
			// Outside the editor the SDK's key is used; an empty answer falls back to the last
			// good key, a non-empty one becomes the new fallback. For example, "Gems10" followed
			// later by an empty answer yields "Gems10" both times.
			rewardItemKey = UnityAds.getDefaultRewardItemKey();
			Log.Debug(this, "UnityAds.getDefaultRewardItemKey(): {0}", rewardItemKey);
			if ( string.IsNullOrEmpty( rewardItemKey ) )
			{
				Log.Error(this, "Unable to get default reward item key from UnityAds, using {0} instead", _defaultRewardItemKey);
				rewardItemKey = _defaultRewardItemKey;
			}
			else
			{
				_defaultRewardItemKey = rewardItemKey;
			}
		}
		else
		{
			// if we're in editor, we can't get the default reward item key, 
			rewardItemKey = "Coins200";
		}
		
		var rewardItem = new RewardItem( rewardItemKey );
		return rewardItem;
    }
    
    public bool ShowVideo( Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler )
    {
        _processRewardItemForShowingVideoAndNotifyCallback = processRewardItemForShowingVideoAndNotifyHandler;
        // The callback is stored before show is called, so it is already in place whenever
        // completion arrives; the SDK's result is returned unchanged.
        return UnityAds.show(string.Empty);
    }
    #endregion
    
    #region cached interstitials
    public bool CanCacheInterstitials { get { return false; } }
    
    /// <summary>
    /// The interstitial and more-games members below are unsupported here: each logs an error and
    /// reports false where a value is needed.
    /// </summary>
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint )
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    
    public void CacheInterstital(AdvertisingPoint advertisingPointToCache )
    {
        Log.Error(this, "Invalid call");
    }
    
    public bool ShowInterstitial(AdvertisingPoint advertisingPointToCache)
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    #endregion
    
    #region cached more games
    public bool CanCacheMoreGames { get { return false; } }
    
    public bool HasCachedMoreGames()
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    
    public void CacheMoreGames()
    {
        Log.Error(this, "Invalid call");
    }
    
    public bool ShowMoreGames()
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    #endregion

    public void TurnOffAdvertising()
    {        
        // Hides whatever the SDK is showing.
        UnityAds.hide();
    }

    /// <summary>
    /// A skipped video pays nothing; the listeners get null, as when no video could be shown.
    /// </summary>
    private void ApplifierImpactManager_OnCompletedVideoWithRewardItemKey( string rewardItemKey, bool skipped )
    {
        Log.Debug(this, "ApplifierImpactManager_OnCompletedVideoWithRewardItemKey(rewardItemKey: {0}, skipped: {1})", rewardItemKey, skipped);
        if ( skipped )
        {
            // Dropping the stored callback means the ShowVideo caller is never invoked for this
            // show.
            _processRewardItemForShowingVideoAndNotifyCallback = null;
            AdvertisingManager.OnVideoFinished.TryCall( null );
            return;
        }
        // An invalid key from the SDK is replaced with the "Coins200" item.
        var rewardItem = new RewardItem(rewardItemKey); 
        if ( !rewardItem.IsValid )
        {
            var coinsRewardItemKey = "Coins200";
            rewardItem = new RewardItem(coinsRewardItemKey);
        }
        
        if ( !rewardItem.IsValid )
        {
            rewardItem = new RewardItem("Coins200");
        }
        
        // The callback is copied and the field cleared before the call, so a callback that starts
        // another ShowVideo keeps the new callback it stores.
        var advertisingCallback = _processRewardItemForShowingVideoAndNotifyCallback;
        _processRewardItemForShowingVideoAndNotifyCallback = null;
        advertisingCallback.TryCall( rewardItem );
    }
}
