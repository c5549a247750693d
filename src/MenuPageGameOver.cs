/// <summary>
/// The page after a match: the monetize card and the next mission reward card, with home and
/// restart.
/// </summary>
public class MenuPageGameOver : MenuPage
{
    public ButtonGameOverMonetize _buttonMonetize;
    public ButtonGameOverMissionNextReward _buttonNextReward;

    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);
        _buttonMonetize.Refresh(true, false);
        _buttonNextReward.Refresh(false);
    }

    private void ButtonHome_Click()
    {
        SingletonMonoBehaviour<GameStatus>.instance.ExitGame();
    }

    private void ButtonRestart_Click()
    {
        SingletonMonoBehaviour<GameStatus>.instance.RestartGame();
    }
}
