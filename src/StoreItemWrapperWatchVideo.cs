/// <summary>
/// A rewarded video.
/// </summary>
public class StoreItemWrapperWatchVideo : StoreItemWrapper
{
    public override string Name
    {
        get { return Strings.Get("MENU_STORE_WATCH_VIDEO_NAME"); }
    }

    public override string Cost
    {
        // The cost column shows the reward for watching a video, passed through Earn.
        get { return Earn(AdvertisingManager.GetRewardAmountForShowingVideo()); }
    }

    public override IconType Icon
    {
        get { return IconType.TV; }
    }

    public override void Execute()
    {
        AdvertisingManager.ShowVideo();
    }
}
