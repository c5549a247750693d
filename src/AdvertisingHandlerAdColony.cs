using System;
using ZensaLor;            
using UnityEngine;

public class AdvertisingHandlerAdColony : IAdvertisingHandler
{
    private bool _hasInitialized = false;
    private Action<RewardItem> _processRewardItemForShowingVideoAndNotifyCallback;
    
    public AdvertisingSystem AdvertisingSystem { get { return AdvertisingSystem.AdColony; } }
    public bool ShouldLoadHandler { get { return true; } }
    
    #region IAdvertisingHandler implementation
    public void Setup()
    {
    }

    public void Teardown()
    {
        AdColony.OnV4VCResult = null;
    }
    
    #region interstitials
    public bool SupportsInterstitals { get { return false; } }
    #endregion

    #region video
    public bool SupportsVideos { get { return true; } }
    
    public bool SupportsMoreGames { get { return false; } }
    
    public void SetupForVideos()
    {
		if ( !_hasInitialized )
		{
            _hasInitialized = true;
			AdColony.OnV4VCResult = AdColony_OnV4VCResult;
            var adColonyInstance = AdvertisingManager.instance.GetPrefabAdColony();
            AdvertisingManager.instance.InstantiteAdManagerPrefab( adColonyInstance );
			 #if UNITY_ANDROID
	         AdColony.Configure(SettingsManager.InstalledVersion, "YOUR_ADCOLONY_APP_ID",  SkynetConfigurationAndroid.ADCOLONY_ZONE_IDS);
			 #endif
        }
		else
		{
			Log.Debug(this, "Video already initialized");
		}
    }
    
    public bool IsVideoAvailable()
    {
        #if UNITY_ANDROID
        return AdColony.IsV4VCAvailable(SkynetConfigurationAndroid.ADCOLONY_ZONE_IDS[0]);
        #endif
        return true;
    }
    
    public RewardItem GetRewardItemForShowingVideo()
    {
		string rewardItemKey = string.Empty;
		if ( !Application.isEditor )
		{
#if UNITY_ANDROID
			rewardItemKey = AdColony.GetV4VCName( SkynetConfigurationAndroid.ADCOLONY_ZONE_IDS[0] );
#endif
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
        return AdColony.ShowV4VC( false, SkynetConfigurationAndroid.ADCOLONY_ZONE_IDS[0] );
    }
    #endregion
    
    #region cached interstitials
    public bool CanCacheInterstitials { get { return false; } }
    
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
    }
    #endregion

    #region AdColony events
    private void AdColony_OnV4VCResult(bool success, string name, int amount)
    {
        Log.Debug(this, "AdColony_OnV4VCResult(success: {0}, name: {1}, amount: {2})", success, name, amount);
        if ( success )
        {
            var rewardItem = new RewardItem(name); 
            if ( !rewardItem.IsValid )
            {
                var rewardItemKey = "Coins200";
                rewardItem = new RewardItem(rewardItemKey);
            }
            
            if ( !rewardItem.IsValid )
            {
                rewardItem = new RewardItem("Coins200");
            }
            
            var advertisingCallback = _processRewardItemForShowingVideoAndNotifyCallback;
            _processRewardItemForShowingVideoAndNotifyCallback = null;
            advertisingCallback.TryCall( rewardItem );
        }
        else
        {
            AdvertisingManager.OnVideoFinished.TryCall( null );
        }
    }
    #endregion
    
}
