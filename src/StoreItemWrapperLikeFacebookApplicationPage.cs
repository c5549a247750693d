/// <summary>
/// A reward for liking the game's page.
/// </summary>
public class StoreItemWrapperLikeFacebookApplicationPage : StoreItemWrapper
{
    public override string Name
    {
        get { return Strings.Get("BUTTON_FACEBOOK_LIKE"); }
    }

    public override string Cost
    {
        // The cost column shows what liking earns, the like reward item passed through Earn.
        get { return Earn(FacebookSkynetManager.GetLikeRewardItem()); }
    }

    public override IconType Icon
    {
        get { return IconType.FacebookColored; }
    }

    public override void Execute()
    {
        FacebookSkynetManager.LikeApplicationPage();
    }
}
