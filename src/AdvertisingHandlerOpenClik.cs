/*
 * Puts the OpenClik SDK behind IAdvertisingHandler for interstitials only, and its
 * ShouldLoadHandler reports false. Setup instantiates the SDK prefab with an empty app key the
 * first time it runs. The interstitial calls then go to the OpenClikManager.instance singleton and
 * ignore which advertising point is asked for. Video and more-games calls log an error.
 */
using System;
using UnityEngine;
using ZensaLor;

public class AdvertisingHandlerOpenClik : IAdvertisingHandler
{
    private bool _hasInitialized = false;
    
    public AdvertisingSystem AdvertisingSystem { get { return AdvertisingSystem.OpenClik; } }
    public bool ShouldLoadHandler { get { return false; } }
    
    // IAdvertisingHandler implementation
    #region IAdvertisingHandl er implementation
    public void Setup()
    {
		if ( !_hasInitialized )
		{
            Log.Debug(this, "Initializing OpenClik with appKey: {0}", string.Empty);
	        var openClikPrefab = AdvertisingManager.instance.GetPrefabOpenClik();
	        openClikPrefab._appKey = string.Empty;
            AdvertisingManager.instance.InstantiteAdManagerPrefab( openClikPrefab );
            // The flag is set only after instantiation succeeds, so if an earlier step throws, the
            // next Setup tries again.
            _hasInitialized = true;
        }
		else
		{
			Log.Debug(this, "Already initialized");
		}
    }
    
    public void Teardown()
    {
    }

	#region interstitials
    public bool SupportsInterstitals { get { return true; } }
    #endregion
    
    #region video
    public bool SupportsVideos { get { return false; } }
    
    public bool SupportsMoreGames { get { return false; } }
    
    public void SetupForVideos()
    {
        Log.Error(this, "Invalid call");
    }
    
    public bool IsVideoAvailable()
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    
    public RewardItem GetRewardItemForShowingVideo()
    {
        Log.Error(this, "Invalid call");
        return null;
    }
    
    public bool ShowVideo( Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler )
    {
        Log.Error(this, "Invalid call");
        return false;
    }
    #endregion
    
    #region cached interstitials
    public bool CanCacheInterstitials { get { return true; } }
    
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint )
    {
        // Readiness is one flag on the manager, so every advertising point gets the same answer.
        return OpenClikManager.instance.IsAdReady;
    }
    
    public void CacheInterstital(AdvertisingPoint advertisingPointToCache )
    {
        // Always requests a generic interstitial; the point argument is not used.
        OpenClikManager.instance.Request(OpenClikManager.AdType.INTERSTITIAL);
    }
    
    public bool ShowInterstitial(AdvertisingPoint advertisingPointToCache)
    {
        // Returns true without checking IsAdReady.
        OpenClikManager.instance.Show(OpenClikManager.AdType.INTERSTITIAL);
        return true;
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
        // Hides any OpenClik ad on screen.
        OpenClikManager.instance.Hide();
    }
    #endregion
}
