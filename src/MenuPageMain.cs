/*
 * Runs the main menu page: a side menu panel that slides in from above or hides back up, an
 * open/close button whose X rotation is tweened with it, and a flashing start hint that leads into
 * a match. One shared tween slot, _showHideTween, holds the current show, hide or idle-hint
 * animation; StopCurrentTween empties it before each new one. The two bool fields track the panel
 * state, and ButtonBackground_OnClick reads them to choose hide, ignore, start the game directly
 * or open the match setup dialog. The other handlers open store, news, credits and leaderboard,
 * quit, toggle music, or run dev-mode resets and reward tests.
 */
using ZensaLor;
using UnityEngine;

public class MenuPageMain : MenuPage
{
    #region Constants

    /// <summary>
    /// Rotation of the open/close button while the panel is shown; 0 is its rotation while hidden.
    /// </summary>
    private const float OPEN_CLOSE_BUTTON_ROTATION_INITIAL = 180f;

    #endregion

    #region Fields

    [SerializeField]
    public float _musicFadeOutTime = 2f;

    [SerializeField]
    public bool _startHidden = true;

    [SerializeField]
    public float _buttonOpenCloseHintDelay = 5f;

    [SerializeField]
    public AlphaFlasher _startHint;
    [SerializeField]
    public UILabel _startHintLabel;

    [SerializeField]
    public UIAlign _sideMenuAnchor;
    [SerializeField]
    public UIPanel _sideMenuPanel;
    [SerializeField]
    public UIAlign _backgroundAnchor;
    [SerializeField]
    public TweenConfigParameters _panelCloseTween;

    [SerializeField]
    public GameObject _buttonOpenClose;
    [SerializeField]
    public TweenConfigParameters _buttonOpenCloseAppearTopTween;
    [SerializeField]
    public TweenConfigParameters _buttonOpenCloseAppearBottomTween;
    [SerializeField]
    public TweenConfigParameters _buttonOpenCloseHintStartTween;
    [SerializeField]
    public TweenConfigParameters _buttonOpenCloseHintEndTween;

    [SerializeField]
    public MenuPageButtonSoundMusicToggle _musicToggleButton;

    [SerializeField]
    public UISprite _notifierNumberSprite;

    /// <summary>
    /// Count from MenuPageScrollStore, set each time the page is about to show and drawn on
    /// _notifierNumberSprite.
    /// </summary>
    int _notifierNumber;
    /// <summary>
    /// Makes StartGame run once per showing of the page; OnBeforeShow clears it.
    /// </summary>
    private bool _hasCalledStartGame;

    float _sideMenuPanelPositionY;
    float _openCloseButtonRotation = OPEN_CLOSE_BUTTON_ROTATION_INITIAL;
    /// <summary>
    /// Holds the single running flow or chain; any new animation must go through StopCurrentTween
    /// first so two tweens never drive the same properties.
    /// </summary>
    AbstractGoTweenCollection _showHideTween;
    bool _isContainerHidden;
    /// <summary>
    /// True only while the show animation runs, so background clicks are ignored until the panel
    /// has settled.
    /// </summary>
    bool _isContainerAnimatingIn;

    #endregion

    #region Properties

    /// <summary>
    /// Set in OnAfterShow and cleared in OnBeforeHide.
    /// </summary>
    public static bool IsVisible { get; private set; }

    /// <summary>
    /// The tweens drive this property by its name string, so a rename must also change the
    /// floatProp strings; the setter moves the panel to (0, value, 0) on every tween step.
    /// </summary>
    public float SideMenuPanelPositionY
    {
        get { return _sideMenuPanelPositionY; }
        set {
            _sideMenuPanelPositionY = value;
            _sideMenuPanel.transform.localPosition = new Vector3(0f, _sideMenuPanelPositionY, 0f);
        }
    }

    /// <summary>
    /// Driven by name from the tweens like SideMenuPanelPositionY; the setter applies the angle to
    /// the button's X axis.
    /// </summary>
    public float OpenCloseButtonRotation
    {
        get { return _openCloseButtonRotation; }
        set {
            _openCloseButtonRotation = value;
            _buttonOpenClose.transform.localEulerAngles = new Vector3(_openCloseButtonRotation, 0f, 0f);
        }
    }

    #endregion

    #region UnityMethods

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// The panel starts one UIRoot.activeHeight above its rest position and tweens to 0 while the
    /// button turns from 0 to 180; both start at time 0 of one flow. The button's collider stays
    /// off until the flow ends, and _isContainerHidden stays true, so the background click returns
    /// early while _isContainerAnimatingIn is set.
    /// </summary>
    private void ShowContainer()
    {
        _isContainerHidden = true;
        _isContainerAnimatingIn = true;

        StopCurrentTween();
        _startHint.StopFlashing();

        _buttonOpenClose.collider.enabled = false;

        _showHideTween = new GoTweenFlow();

        // Sets the start value before the tween is built, since floatProp tweens from the current
        // property value.
        _sideMenuPanelPositionY = UIRoot.activeHeight;
        ((GoTweenFlow)_showHideTween).insert(0, Go.to(this, _panelCloseTween.duration, new GoTweenConfig().floatProp("SideMenuPanelPositionY", 0f, false).setEaseType(_panelCloseTween.easeType)));

        _openCloseButtonRotation = 0f;
        ((GoTweenFlow)_showHideTween).insert(0, Go.to(this, _buttonOpenCloseAppearBottomTween.duration, new GoTweenConfig().floatProp("OpenCloseButtonRotation", OPEN_CLOSE_BUTTON_ROTATION_INITIAL, false).setEaseType(_buttonOpenCloseAppearBottomTween.easeType)));
        // On completion, snaps everything to the final shown state and turns the button back on.
        _showHideTween.setOnCompleteHandler(tween => {
            ShowContainerImmediate();
        });
        _showHideTween.play();
    }

    /// <summary>
    /// Puts the page in its shown state with no animation: panel at the origin, button at 180,
    /// button clickable, hint stopped.
    /// </summary>
    private void ShowContainerImmediate()
    {
        _isContainerHidden = false;
        _isContainerAnimatingIn = false;
        _sideMenuPanel.transform.localPosition = Vector3.zero;
        _openCloseButtonRotation = OPEN_CLOSE_BUTTON_ROTATION_INITIAL;
        _buttonOpenClose.transform.localEulerAngles = new Vector3(OPEN_CLOSE_BUTTON_ROTATION_INITIAL, 0f, 0f);
        _buttonOpenClose.collider.enabled = true;
        _startHint.StopFlashing();
    }

    /// <summary>
    /// The panel tweens from 0 up by UIRoot.activeHeight, a relative move, and the button rotation
    /// starts at 80% of the panel duration; with a 0.5 s panel tween the button begins turning at
    /// 0.4 s.
    /// </summary>
    private void HideContainer()
    {
        _isContainerHidden = true;
        _isContainerAnimatingIn = false;

        StopCurrentTween();

        _buttonOpenClose.collider.enabled = true;
        _startHint.StartFlashing();

        GoTweenFlow flow = new GoTweenFlow();

        _sideMenuPanelPositionY = 0f;
        flow.insert(0, Go.to(this, _panelCloseTween.duration, new GoTweenConfig().floatProp("SideMenuPanelPositionY", UIRoot.activeHeight, true).setEaseType(_panelCloseTween.easeType)));

        _openCloseButtonRotation = OPEN_CLOSE_BUTTON_ROTATION_INITIAL;
        flow.insert(_panelCloseTween.duration * 0.8f, Go.to(this, _buttonOpenCloseAppearTopTween.duration, new GoTweenConfig().floatProp("OpenCloseButtonRotation", 0f, false).setEaseType(_buttonOpenCloseAppearTopTween.easeType)));
        flow.setOnCompleteHandler(tween => {
            HideContainerImmediate();
        });
        flow.autoRemoveOnComplete = true;
        _showHideTween = flow;
        _showHideTween.play();
    }

    /// <summary>
    /// Puts the page in its hidden state with no animation and then starts the repeating hint on
    /// the button.
    /// </summary>
    private void HideContainerImmediate()
    {
        _isContainerHidden = true;
        _isContainerAnimatingIn = false;
        _sideMenuPanel.transform.localPosition = new Vector3(0, UIRoot.activeHeight, 0);
        _openCloseButtonRotation = 0f;
        _buttonOpenClose.transform.localEulerAngles = Vector3.zero;
        _buttonOpenClose.collider.enabled = true;
        _startHint.StartFlashing();
        StartMenuHint();
    }

    /// <summary>
    /// Loops while the panel is hidden: wait _buttonOpenCloseHintDelay, tilt the button to -45,
    /// tilt back to 0, then call itself again from the completion handler. With a 5 s delay and 0.2
    /// s steps each cycle lasts 5.4 s. The loop ends when the panel is no longer hidden or when
    /// another animation replaces the tween through StopCurrentTween.
    /// </summary>
    private void StartMenuHint()
    {
        if (!_isContainerHidden) { return; }
        StopCurrentTween();
        GoTweenChain chain = new GoTweenChain();
        chain.appendDelay(_buttonOpenCloseHintDelay);
        _openCloseButtonRotation = 0f;
        chain.append(Go.to(this, _buttonOpenCloseHintStartTween.duration, new GoTweenConfig().floatProp("OpenCloseButtonRotation", -45f, false).setEaseType(_buttonOpenCloseHintStartTween.easeType)));
        chain.append(Go.to(this, _buttonOpenCloseHintEndTween.duration, new GoTweenConfig().floatProp("OpenCloseButtonRotation", 0f, false).setEaseType(_buttonOpenCloseHintEndTween.easeType)));
        chain.setOnCompleteHandler(tween => {
            StartMenuHint();
        });
        chain.autoRemoveOnComplete = true;
        _showHideTween = chain;
        _showHideTween.play();
    }

    /// <summary>
    /// Removes the tween from Go so its completion handler never fires; this is what breaks the
    /// hint loop.
    /// </summary>
    private void StopCurrentTween()
    {
        if (_showHideTween != null) { Go.removeTween(_showHideTween); }
        _showHideTween = null;
    }

    /// <summary>
    /// Clears the start-game guard so each new showing can start a match, and puts the panel at its
    /// rest position before the page appears.
    /// </summary>
    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);

        _hasCalledStartGame = false;

        _sideMenuPanel.transform.localPosition = Vector3.zero;
        _startHintLabel.LocalizeText("MENU_SPLASH_HINT");

        TryShowCurrentlyAffordableItemNotifierNumbers();

        // Try to show an interstitial ad
        AdvertisingManager.ShowInterstitial(AdvertisingPoint.main_menu, force: false);
    }

    protected override void OnAfterShow(MenuPageStackDirection direction)
    {
        base.OnAfterShow(direction);

        // _startHidden picks the first state with no animation; hidden also starts the hint loop.
        if (_startHidden)
        {
            HideContainerImmediate();
        }
        else
        {
            ShowContainerImmediate();
        }

        IsVisible = true;

        ShowHint(true);
    }

    /// <summary>
    /// Hides the start hint while the dialog is open; the callback brings it back and starts the
    /// game only when play is true.
    /// </summary>
    private void ShowMatchSetupDialog()
    {
        ShowHint(false);
        System.Action<bool> callback = play => {
            ShowHint(true);
            if (play) { StartGame(); }
        };
        MenuPageManager.ShowMenu("MatchSetupDialog", false, callback);
    }

    /// <summary>
    /// Passing false keeps the hint's current color rather than restoring its first color.
    /// </summary>
    private void ShowHint(bool show)
    {
        _startHintLabel.gameObject.SetActive(show);
        if (show)
        {
            _startHint.StartFlashing();
        }
        else
        {
            _startHint.StopFlashing(revertToInitialColor: false);
        }
    }

    /// <summary>
    /// The hint label becomes a loading prompt held at full alpha. GameStatus.StartGame is deferred
    /// until after the next fixed update rather than called in this click.
    /// </summary>
    private void StartGame()
    {
        if (_hasCalledStartGame) { return; }
        _hasCalledStartGame = true;

        _startHintLabel.gameObject.SetActive(true);
        _startHintLabel.text = LocalizationManager.instance.Get("PROMPT_LOADING").ToUpper();

        _startHint.Alpha = 1f;
        AudioController.Play("MenuHideSplash");
        AudioController.StopMusic(_musicFadeOutTime);

        ActionUtils.CallAfterFixedUpdate(this, GameStatus.instance.StartGame);
    }

    protected void TryShowCurrentlyAffordableItemNotifierNumbers()
    {
        _notifierNumber = MenuPageScrollStore.GetCurrentlyAffordableItemsNotifierNumber();
        _notifierNumberSprite.ShowNotifierNumber(_notifierNumber);
    }

    protected override void OnBeforeHide(MenuPageStackDirection direction)
    {
        base.OnBeforeHide(direction);
        IsVisible = false;

        MenuPageManager.GetMenuPageInstance<MenuPageMainSetup>().Hide(MenuPageStackDirection.Forward);
    }

    #endregion

    #region EventHandlers

    /// <summary>
    /// Toggles the panel based on _isContainerHidden; the button's collider is off during the show
    /// animation, so presses only come in settled states or during the hide animation.
    /// </summary>
    private void OpenClose_OnPress()
    {
        Log.Debug(this, "OpenClose_OnPress(_isContainerHidden: {0})", _isContainerHidden);
        if (_isContainerHidden)
        {
            ShowContainer();
        }
        else
        {
            HideContainer();
        }
    }

    /// <summary>
    /// When shown, the click hides the panel. When hidden, it starts a match: a player whose total
    /// GamePlayed count is 0 goes straight into the game, anyone else gets the match setup dialog.
    /// Clicks during the show animation do nothing.
    /// </summary>
    public void ButtonBackground_OnClick()
    {
        if (!_isContainerHidden)
        {
            HideContainer();
        }
        else
        {
            if (_isContainerAnimatingIn) { return; }

            if (SingletonMonoBehaviour<StatisticsManager>.instance.GetStatistic(StatisticType.GamePlayed, StatisticStoreType.Total) == 0)
            {
                StartGame();
            }
            else
            {
                ShowMatchSetupDialog();
            }
        }
    }

    private void ButtonStore_Click()
    {
        MenuPageManager.ShowMenu("Store");
    }

    /// <summary>
    /// In the editor the URL opens through Application.OpenURL; on a device it opens in an Android
    /// web view.
    /// </summary>
    private void ButtonNews_Click()
    {
        // Open the news URL in an etce webview
        string newsUrl = SettingsManager.GetString("NEWS_URL", "http://news.example/");
        if (Application.isEditor)
        {
            Application.OpenURL(newsUrl);
        }
        else
        {
			EtceteraAndroid.showWebView( newsUrl ); 
        }
    }

	private void ButtonRate_Click()
    {
        SettingsManager.ShowRateGameDialog();
    }

    private void ButtonMoreGames_Click()
    {
        ChinaEGameAndroid.Instance.More();
    }

    /// <summary>
    /// Exit goes through a confirmation; only the confirm callback quits the application.
    /// </summary>
    private void ButtonExit_Click()
    {
        ChinaEGamePayPuechaseManager.instance.Exit(
            () => { Log.Debug(this, "egame confirm exit"); Application.Quit(); },
            () => { Log.Debug(this, "egame cancel exit"); }
        );
    }

    private void ButtonHelp_Click()
    {
        MenuPageManager.ShowMenu("Credits");
    }

    private void ButtonResetProgress_Click()
    {
        MessageBox.Show("Are you sure you want to reset ALL game progress?", "DEV MODE", MessageBoxButtonStyle.YesNo, result => {
            if (result)
            {
                ResetGameWithoutExit();
            }
        });
    }

    /// <summary>
    /// DeleteAll runs first, so the achievement cache string written after it is not wiped; Save
    /// then stores that state. The in-memory statistics, items, tutorials and missions are reset
    /// after it so they match the cleared settings.
    /// </summary>
    private void ResetGameWithoutExit()
    {
        SettingsManager.DeleteAll();
        SettingsManager.SetString("UNLOCKED_ACHIEVEMENTS_CACHE", string.Empty);
        SettingsManager.Save(false);
        SingletonMonoBehaviour<StatisticsManager>.instance.FlushStatisticsCache();
        UpgradableItem.RefreshAll();
        SingletonMonoBehaviour<TutorialController>.instance.ResetTutorials();
        SingletonMonoBehaviour<MissionManager>.instance.Reset();
        MessageBox.Show("All your zombies are belong to us!", "Reset Complete", MessageBoxButtonStyle.Ok);
    }

    /// <summary>
    /// Sends OnPressUp to the toggle button so its state changes, then restarts the menu track if
    /// music is now enabled.
    /// </summary>
    private void ButtonToggleMusic_Click()
    {
        // hack to get the music toggle button to change states
        _musicToggleButton.SendMessage("OnPressUp");
        ButtonMusic_Click();
    }

    /// <summary>
    /// Plays the current menu track only when a track name exists, music is enabled and that track
    /// is not already playing, so repeated clicks do not restart it.
    /// </summary>
    private void ButtonMusic_Click()
    {
        string musicTrackName = MenuPageManager.CurrentMenuMusicTrackName;
        if (!string.IsNullOrEmpty(musicTrackName) && AudioController.IsMusicEnabled() && !AudioController.IsPlaying(musicTrackName))
        {
            AudioController.PlayMusic(musicTrackName);
        }
    }

    private void ButtonLeaderboard_Click()
    {
        Social.ShowLeaderboardUI();
    }

    private void ButtonTutorial_OnClick()
    {
        SingletonMonoBehaviour<TutorialController>.instance.ResetTutorials();
        StartGame();
    }

    private void ButtonTestRewardItems_Click()
    {
        MessageBox.Show("Are you sure you want to test some reward items?", "DEV MODE", MessageBoxButtonStyle.YesNo, result => {
            if (result)
            {
                TestRewardItems();
            }
        });
    }

    /// <summary>
    /// Runs a fixed list of keys, including an empty key, through TestRewardItem.
    /// </summary>
    private void TestRewardItems()
    {
        TestRewardItem("Coins200");
        TestRewardItem("Coins2k");
        TestRewardItem("Coins");
        TestRewardItem("Coins2k5");
        TestRewardItem("PowerupFireball");
        TestRewardItem("PowerupFireball2");
        TestRewardItem("PowerupFireball5k");
        TestRewardItem("PowerupFireball2k5");
        TestRewardItem("Blah");
        TestRewardItem(string.Empty);
        TestRewardItem("Coinsk");
    }

    /// <summary>
    /// Logs every step at error level; a valid item is consumed and its fields are logged, while an
    /// invalid one is only logged.
    /// </summary>
    private void TestRewardItem(string rewardItemKey)
    {
        Log.Error(this, "Started testing RewardItem:({0});", rewardItemKey);
        var rewardItem = new RewardItem(rewardItemKey);
        if (rewardItem == null)
        {
            Log.Error(this, "RewardItem is null:({0});", rewardItemKey);
            return;
        }

        if (rewardItem.IsValid)
        {
            Log.Error(this, "RewardItem is valid:({0}); YAY", rewardItemKey);
            rewardItem.Consume();
            Log.Error(this, "Finished consuming reward item. Key:({0}); Name:({1}); CurrencyType:({2}); Quantity:({3}); ItemType:({4}); ItemLevel:({5});", rewardItemKey, rewardItem.Name, rewardItem.CurrencyType, rewardItem.Quantity, rewardItem.ItemType, rewardItem.ItemLevel);
        }
        else
        {
            Log.Error(this, "RewardItem is invalid:({0});", rewardItemKey);
        }
        Log.Error(this, "Finished testing RewardItem:({0});", rewardItemKey);
    }

    #endregion

    #region TweenParameters

    /// <summary>
    /// Pairs a duration with an ease type so each tween can be set in the inspector.
    /// </summary>
    [System.Serializable]
    public class TweenConfigParameters
    {
        public float duration;
        public GoEaseType easeType;
    }

    #endregion
}
