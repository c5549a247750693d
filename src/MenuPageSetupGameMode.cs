/// <summary>
/// Chooses the game mode of the next match.
/// </summary>
public class MenuPageSetupGameMode : MenuPageSetupPanel
{
    protected override void Select(string choice)
    {
        GameMode gameMode;
        if (EnumUtil.TryParse(choice, out gameMode))
        {
            GameStatus.GameMode = gameMode;
            Log.Debug(this, "Game mode chosen: {0}", gameMode);
        }
        else
        {
            Log.Warning(this, "Not a game mode: {0}", choice);
        }
    }
}
