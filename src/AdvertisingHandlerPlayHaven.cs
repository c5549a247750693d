using System;
using System.Collections.Generic;
using ZensaLor;            
using UnityEngine;

public class AdvertisingHandlerPlayHaven : IAdvertisingHandler
{
    private bool _hasInitialised;
    private List<AdvertisingPoint> _cachedAdvertisingPoints = new List<AdvertisingPoint>();

    public AdvertisingSystem AdvertisingSystem { get { return AdvertisingSystem.PlayHaven; } }
    public bool ShouldLoadHandler { get { return true; } }
        
    #region IAdvertisingHandler implementation
    public void Setup()
    {
		if ( !_hasInitialised )
		{
			#if UNITY_ANDROID
            Upsight.init( "YOUR_UPSIGHT_APP_TOKEN", "YOUR_UPSIGHT_APP_SECRET", null );
			#endif
            UpsightManager.contentPreloadSucceededEvent += UpsightManager_ContentPreloadSucceededEvent;
            UpsightManager.contentPreloadFailedEvent += UpsightManager_ContentPreloadFailedEvent;
            Upsight.requestAppOpen();
            _hasInitialised = true;
        }
		else
		{
			Log.Debug(this, "Already initialised");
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
    
    public bool SupportsMoreGames { get { return true; } }
    
    public void SetupForVideos()
    {
        Log.Debug(this, "Invalid call");
    }
    
    public bool IsVideoAvailable()
    {
        Log.Debug(this, "Invalid call");
        return false;
    }
    
    public RewardItem GetRewardItemForShowingVideo()
    {
        Log.Debug(this, "Invalid call");
        return null;
    }
    
    public bool ShowVideo( Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler )
    {
        Log.Debug(this, "Invalid call");
        return false;
    }
    #endregion

    #region cached interstitials
    public bool CanCacheInterstitials { get { return true; } }
    
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint )
    {
        return _cachedAdvertisingPoints.Contains( advertisingPoint );
    }
    
    public void CacheInterstital(AdvertisingPoint advertisingPointToCache )
    {
        Upsight.preloadContentRequest(advertisingPointToCache.ToString());
    }
    
    public bool ShowInterstitial(AdvertisingPoint advertisingPoint)
    {
        _cachedAdvertisingPoints.Remove( advertisingPoint );
        Upsight.sendContentRequest( advertisingPoint.ToString(), true, true, null );
        return true;
    }
    #endregion
    
    #region cached more games
    public bool CanCacheMoreGames { get { return true; } }
    
    public bool HasCachedMoreGames()
    {
        return HasCachedInterstitial(AdvertisingPoint.more_games);
    }
    
    public void CacheMoreGames()
    {
        CacheInterstital(AdvertisingPoint.more_games);
    }
    
    public bool ShowMoreGames()
    {
        return ShowInterstitial(AdvertisingPoint.more_games);
    }
    #endregion

    public void TurnOffAdvertising()
    {
    }
    #endregion
    
    #region playhaven events
    private void UpsightManager_ContentPreloadSucceededEvent(string placementId)
    {
        Log.Debug(this, "Cached placement id {0}", placementId);
        var advertisingPoint = default(AdvertisingPoint);
        if ( !EnumUtil.TryParse<AdvertisingPoint>( placementId, out advertisingPoint ) ) 
        {
            Log.Error(this, "Unknown advertising point {0}, cache record failed", placementId);
            return;
        }
        _cachedAdvertisingPoints.AddUnique( advertisingPoint );
    }
    
    private void UpsightManager_ContentPreloadFailedEvent(string placementId, string error)
    {
        Log.Error(this, "Failed to cached placement id {0} with error {1}", placementId, error);
    }
	#endregion
}
