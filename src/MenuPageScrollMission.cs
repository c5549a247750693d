/*
 * Runs the end-of-run mission screen. It shows the current mission's tasks and animates the ones
 * that were completed but not yet rewarded. When the whole mission is complete, it slides those
 * tasks out, shows a level-up panel, then any item and currency rewards, and slides in the next
 * mission's tasks. When the mission is not complete, it offers a timed revive or a Next button
 * instead. `_displayState` holds the step to run next: `OnAfterShow` runs it once, each Next press
 * runs it again, and some tween completion handlers move straight to another step.
 */
using System;
using System.Collections.Generic;
using ZensaLor;
using UnityEngine;

public class MenuPageScrollMission : MenuPageScroll
{
	/// <summary>
	/// Steps of the screen's flow. Many steps only store the following state and wait for a Next
	/// press to run it, instead of running it at once.
	/// </summary>
	private enum DisplayState
	{
		ProcessMissionTasks = 0,
		ProcessMissionReward = 1,
		ProcessMissionRewardItem = 2,
		ProcessMissionRewardCurrency = 3,
		ProcessNewMission = 4,
		PresentReviveOption = 5,
		ReadyToFinish = 6,
		Finished = 7,
	}

	/// <summary>
	/// Seconds each task row takes to slide out or in. Rows start one after another, so a full
	/// slide of three rows lasts about three times this.
	/// </summary>
	private const float SLIDE_IN_OUT_ANIMATION_DURATION = 0.33f;

	public MissionTaskDisplay _missionTaskDisplayPrefab;

	public UILabel _missionTaskMissionName;

	public Transform _missionTaskDisplaysCurrentContainer;

	public Transform _missionTaskDisplaysNextContainer;

	public Transform _missionLevelUpContainer;

	public UILabel _missionLevelUpTitle;

	public UILabel _missionLevelUpMissionName;

	public UILabel _missionRewardItemTitle;

	public UILabel _missionRewardItemName;

	public UILabel _missionRewardItemLevel;

	public UISprite _missionRewardItemIcon;

	/// <summary>
	/// Largest icon size used when the name fits on one line and no level label is shown.
	/// </summary>
	public Vector2 _missionRewardItemIconMaxDimensions;

	public UILabel _missionRewardCurrencyTitle;

	public UILabel _missionRewardCurrencyAmount;

	public Transform _missionRewardContainerItem;

	public Transform _missionRewardContainerCurrency;

	public GameObject _buttonNext;

	public MenuPageButtonEx _buttonNextHardware;

	public GameObject _buttonRevive;

	public UILabel _buttonReviveLabel;

	public UISlider _buttonReviveProgress;

	public HintDisplay _hintDisplayPrefab;

	/// <summary>
	/// Indexed by task number. Index 0 sits highest: the rows are placed at y = 2×Height, Height
	/// and 0 for indices 0, 1 and 2.
	/// </summary>
	private MissionTaskDisplay[] _missionTaskDisplaysCurrent;

	/// <summary>
	/// Second row of displays for the next mission. It waits off the right edge until a mission is
	/// completed, and has no skip buttons.
	/// </summary>
	private MissionTaskDisplay[] _missionTaskDisplaysNext;

	/// <summary>
	/// The step that `ProcessDisplayState` runs when the page is shown or Next is pressed.
	/// </summary>
	private DisplayState _displayState;

	/// <summary>
	/// Scale of the mission name, saved in `Initialize` before any tween shrinks it to zero, and
	/// restored in `OnBeforeShow` and by the slide-in.
	/// </summary>
	private Vector3 _missionTaskMissionNameVisibleLocalScale;

	/// <summary>
	/// Scale the Next button grows back to in `GetNextButtonShowTween`.
	/// </summary>
	private Vector3 _nextButtonVisibleLocalScale;

	/// <summary>
	/// The mission completed during this showing, captured before the next mission is loaded. While
	/// it is non-null, task skips and the skip hint are blocked. It is cleared in `OnBeforeHide`.
	/// </summary>
	private Mission _lastMission;

	private bool _isInitialized;

	/// <summary>
	/// One backing field shared by `RewardCoins` and `RewardGems`, since only one currency reward
	/// is counted up at a time.
	/// </summary>
	private int _rewardCurrencyAmount;

	/// <summary>
	/// The running revive countdown chain, kept so that a revive click or a task skip can destroy
	/// it.
	/// </summary>
	private AbstractGoTween _reviveCountdownTween;

	/// <summary>
	/// Whether the revive button may be offered. It is cleared when the countdown ends, when revive
	/// is hidden, or when the mission is complete.
	/// </summary>
	private bool _allowRevive;

	private int _reviveCurrencyAmount;

	private CurrencyType _reviveCurrencyType = CurrencyType.Gems;

	/// <summary>
	/// Icon bounds used when the reward name has wrapped or a level label is shown, leaving room
	/// for the extra text.
	/// </summary>
	private Vector2 _missionRewardItemIconMaxDimensionsWithExtendedNameAndLevel = new Vector2(176f, 112f);

	private HintDisplay _hintDisplayInstance;

	/// <summary>
	/// Written by a Go tween that finds this property by the string `"RewardCoins"`, so renaming it
	/// breaks the count-up. Each write also redraws the amount label.
	/// </summary>
	public int RewardCoins
	{
		get
		{
			return _rewardCurrencyAmount;
		}
		set
		{
			_rewardCurrencyAmount = value;
			// `"N0"` adds group separators and no decimals; for example, 12500 becomes "12,500" in
			// an en-US culture, followed by the suffix.
			_missionRewardCurrencyAmount.text = _rewardCurrencyAmount.ToString("N0") + "ZBC";
		}
	}

	/// <summary>
	/// Same field as `RewardCoins`, with a different suffix. It is tweened by the name
	/// `"RewardGems"` when the reward currency is not coins.
	/// </summary>
	public int RewardGems
	{
		get
		{
			return _rewardCurrencyAmount;
		}
		set
		{
			_rewardCurrencyAmount = value;
			_missionRewardCurrencyAmount.text = _rewardCurrencyAmount.ToString("N0") + "ZBG";
		}
	}

	/// <summary>
	/// Tweened by name from 1 down to 0 across the revive countdown, which drains the slider on the
	/// revive button.
	/// </summary>
	public float ReviveCountdownPosition
	{
		get
		{
			return _buttonReviveProgress.sliderValue;
		}
		set
		{
			_buttonReviveProgress.sliderValue = value;
		}
	}

	/// <summary>
	/// Stored in `PlayerPrefs` as 1 or 0, so it persists across sessions and the complete-missions
	/// hint appears once rather than once per run.
	/// </summary>
	private bool HasShownMissionCompletionHint
	{
		get
		{
			return PlayerPrefs.GetInt("HAS_SHOWN_MISSION_COMPLETION_HINT", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("HAS_SHOWN_MISSION_COMPLETION_HINT", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Caches the visible scales before any animation can zero them, then builds both rows of task
	/// displays once for the page's lifetime.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		_missionLevelUpTitle.LocalizeText(_missionLevelUpTitle.text);
		_missionRewardItemTitle.LocalizeText(_missionRewardItemTitle.text, true, false);
		_missionRewardCurrencyTitle.LocalizeText(_missionRewardCurrencyTitle.text, true, false);
		if (_missionRewardItemTitle)
		{
			_missionTaskMissionNameVisibleLocalScale = _missionTaskMissionName.transform.localScale;
		}
		_nextButtonVisibleLocalScale = _buttonNext.transform.localScale;
		InstantiateMissionTaskDisplays();
	}

	/// <summary>
	/// The explicit assignments fill only indices 2, 1 and 0, so both arrays are only fully filled
	/// while `MISSION_TASK_MIN_MAX` is 3.
	/// </summary>
	private void InstantiateMissionTaskDisplays()
	{
		Vector3 localPosition = Vector3.zero;
		_missionTaskDisplaysCurrent = new MissionTaskDisplay[MissionManager.MISSION_TASK_MIN_MAX];
		_missionTaskDisplaysCurrent[2] = InstantiateMissionTaskDisplay(_missionTaskDisplaysCurrentContainer, localPosition, false);
		// Each row sits one prefab height above the last. For example, with Height 60, indices 2,
		// 1 and 0 get y 0, 60 and 120.
		localPosition.y += _missionTaskDisplayPrefab.Height;
		_missionTaskDisplaysCurrent[1] = InstantiateMissionTaskDisplay(_missionTaskDisplaysCurrentContainer, localPosition, false);
		localPosition.y += _missionTaskDisplayPrefab.Height;
		_missionTaskDisplaysCurrent[0] = InstantiateMissionTaskDisplay(_missionTaskDisplaysCurrentContainer, localPosition, false);
		for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
		{
			// Binds each current row's skip button to a handler on this class by name. `i + 1`
			// gives the one-based suffix, so task 0 calls `ButtonSkipMissionTask1_Click`.
			_missionTaskDisplaysCurrent[i].ConfigureSkipButton(this, string.Format("ButtonSkipMissionTask{0}_Click", i + 1));
		}
		localPosition = Vector3.zero;
		_missionTaskDisplaysNext = new MissionTaskDisplay[MissionManager.MISSION_TASK_MIN_MAX];
		_missionTaskDisplaysNext[2] = InstantiateMissionTaskDisplay(_missionTaskDisplaysNextContainer, localPosition, true);
		localPosition.y += _missionTaskDisplayPrefab.Height;
		_missionTaskDisplaysNext[1] = InstantiateMissionTaskDisplay(_missionTaskDisplaysNextContainer, localPosition, true);
		localPosition.y += _missionTaskDisplayPrefab.Height;
		_missionTaskDisplaysNext[0] = InstantiateMissionTaskDisplay(_missionTaskDisplaysNextContainer, localPosition, true);
	}

	private MissionTaskDisplay InstantiateMissionTaskDisplay(Transform parentTransform, Vector3 localPosition, bool removeSkipButton)
	{
		// The clone is parented, then its local scale is reset to the prefab's, because assigning
		// `transform.parent` keeps the world scale rather than the local one.
		MissionTaskDisplay missionTaskDisplay = (MissionTaskDisplay)UnityEngine.Object.Instantiate(_missionTaskDisplayPrefab);
		missionTaskDisplay.transform.parent = parentTransform;
		missionTaskDisplay.transform.localScale = _missionTaskDisplayPrefab.transform.localScale;
		missionTaskDisplay.transform.localPosition = localPosition;
		if (removeSkipButton)
		{
			missionTaskDisplay.RemoveSkipButton();
		}
		return missionTaskDisplay;
	}

	/// <summary>
	/// Resets every animated element to its start layout, decides whether revive is allowed, and
	/// picks the first step that `OnAfterShow` will run.
	/// </summary>
	protected override void OnBeforeShow(MenuPageStackDirection direction)
	{
		base.OnBeforeShow(direction);
		MenuPageCurrencyBalance.ButtonEnabled = false;
		// Screen width in UI units. Containers placed at this x wait just past the right edge, and
		// slides shift by its negative to cross the screen.
		float x = UIRoot.GetScaledScreenDimensions().x;
		foreach (MissionTaskDisplay missionTaskDisplay in _missionTaskDisplaysCurrent)
		{
			missionTaskDisplay.transform.SetLocalPosition(0f, float.PositiveInfinity, float.PositiveInfinity);
		}
		foreach (MissionTaskDisplay missionTaskDisplay in _missionTaskDisplaysNext)
		{
			// The next row is placed at x = screen width, so the slide-in's shift of minus that
			// width lands it at x 0.
			missionTaskDisplay.transform.SetLocalPosition(x, float.PositiveInfinity, float.PositiveInfinity);
		}
		_missionTaskMissionName.transform.localScale = _missionTaskMissionNameVisibleLocalScale;
		_missionRewardContainerItem.SetLocalPosition(x, float.PositiveInfinity, float.PositiveInfinity);
		_missionRewardContainerCurrency.SetLocalPosition(x, float.PositiveInfinity, float.PositiveInfinity);
		// All reward panels start hidden; the reward steps turn on only the ones the completed
		// mission needs.
		_missionRewardContainerItem.gameObject.SetActive(false);
		_missionRewardContainerCurrency.gameObject.SetActive(false);
		_missionLevelUpContainer.gameObject.SetActive(false);
		// Without valid tasks the game is ended and no new state is chosen, so `_displayState`
		// keeps its previous value.
		if (!HasValidTasks())
		{
			if (SingletonMonoBehaviour<GameStatus>.instance != null)
			{
				_allowRevive = false;
				SingletonMonoBehaviour<GameStatus>.instance.EndGame(false);
			}
		}
		else
		{
			IList<MissionTask> tasks = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks;
			// HasValidTasks has just checked for exactly MISSION_TASK_MIN_MAX tasks.
			for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
			{
				_missionTaskDisplaysCurrent[i].UpdateState(tasks[i], tasks[i].HasPlayerBeenRewarded);
			}
			_missionTaskMissionName.text = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Name;
			// Revive is allowed when there is no `GameStatus` or when `GameStatus` permits it. The
			// next line then forbids it for a complete mission, whose flow goes to rewards
			// instead.
			_allowRevive = SingletonMonoBehaviour<GameStatus>.instance == null || (SingletonMonoBehaviour<GameStatus>.instance != null && SingletonMonoBehaviour<GameStatus>.instance.AllowRevive);
			_allowRevive = _allowRevive && !SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.IsComplete;
			// Ending the game here means that, once revive is ruled out, the only way off this
			// page is Next.
			if (!_allowRevive && SingletonMonoBehaviour<GameStatus>.instance != null)
			{
				SingletonMonoBehaviour<GameStatus>.instance.EndGame(false);
			}
			ButtonNextSetActive(false);
			// Resets the revive button and price each showing, because the revives used this run
			// change the price tier.
			InitializeReviveButton();
			// A mission that is neither complete nor has unrewarded tasks has nothing to animate,
			// so the page goes straight to the revive countdown or to Next. Otherwise the tasks
			// are processed first.
			if (!SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.IsComplete && !SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.HasUnrewardedTasks)
			{
				if (_allowRevive)
				{
					_buttonRevive.SetActive(true);
					_displayState = DisplayState.PresentReviveOption;
				}
				else
				{
					ButtonNextSetActive(true);
					_displayState = DisplayState.ReadyToFinish;
				}
			}
			else
			{
				_displayState = DisplayState.ProcessMissionTasks;
			}
		}
	}

	/// <summary>
	/// Picks the revive price tier as the smaller of the last tier index and this run's revives
	/// used. For example, with 3 tiers and 5 revives used, the index is min(2, 5) = 2.
	/// </summary>
	private void InitializeReviveButton()
	{
		_buttonRevive.SetActive(false);
		_buttonRevive.transform.localScale = Vector3.one;
		ReviveCountdownPosition = 1f;
		ItemTypeData data = ItemType.Revive.GetData();
		int statistic = SingletonMonoBehaviour<StatisticsManager>.instance.GetStatistic(StatisticType.RevivesUsed, StatisticStoreType.Current);
		int levelIndex = Mathf.Min(data.Levels.Length - 1, statistic);
		_reviveCurrencyType = data.Levels[levelIndex].CurrencyType;
		_reviveCurrencyAmount = data.Levels[levelIndex].Cost;
		// The label key ends in the upper-cased currency type; for example, Gems gives
		// `"MENU_MISSION_REVIVE_BUTTON_GEMS"`.
		_buttonReviveLabel.LocalizeText("MENU_MISSION_REVIVE_BUTTON_" + _reviveCurrencyType.ToString().ToUpper(), true, false, _reviveCurrencyAmount);
	}

	/// <summary>
	/// A request to show Next is overruled when no mission completion is in progress, an incomplete
	/// skip-task task exists, and the coin balance covers the skip cost. For example, with a cost
	/// of 500 and a balance of 800, Next stays hidden.
	/// </summary>
	private void ButtonNextSetActive(bool active)
	{
		if (active && _lastMission == null && SingletonMonoBehaviour<MissionManager>.instance.HasAnIncompleteSkipTaskTask && SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.TaskSkipCost <= SingletonMonoBehaviour<PurchaseManager>.instance.GetCurrencyBalance(CurrencyType.Coins))
		{
			active = false;
		}
		_buttonNext.SetActive(active);
		// The hardware button component follows the same state, so it can't advance the page while
		// the on-screen button is hidden.
		_buttonNextHardware.enabled = active;
	}

	protected override void OnAfterShow(MenuPageStackDirection direction)
	{
		base.OnAfterShow(direction);
		// Runs the step chosen in `OnBeforeShow` only once the page has finished showing, so the
		// animations start on a visible page.
		ProcessDisplayState(_displayState);
	}

	/// <summary>
	/// Stores and dispatches a step. Any open hint is closed, except when entering `ReadyToFinish`,
	/// which may open the skip hint, or `Finished`, which leaves the page.
	/// </summary>
	private void ProcessDisplayState(DisplayState displayState)
	{
		_displayState = displayState;
		if (_displayState != DisplayState.Finished && _displayState != DisplayState.ReadyToFinish)
		{
			TryHideHintDisplay();
		}
		switch (_displayState)
		{
		case DisplayState.ProcessMissionTasks:
			ProcessMissionTasks();
			break;
		case DisplayState.ProcessMissionReward:
			ProcessMissionReward();
			break;
		case DisplayState.ProcessMissionRewardItem:
			ProcessMissionRewardItem();
			break;
		case DisplayState.ProcessMissionRewardCurrency:
			ProcessMissionRewardCurrency();
			break;
		case DisplayState.ProcessNewMission:
			ProcessNewMission();
			break;
		case DisplayState.PresentReviveOption:
			PresentReviveOption();
			break;
		case DisplayState.ReadyToFinish:
			ProcessDisplayStateReadyToFinish();
			break;
		case DisplayState.Finished:
			ProcessDisplayStateFinished();
			break;
		}
	}

	/// <summary>
	/// Marks each task that is complete but unrewarded as rewarded, and chains their completion
	/// animations to play one after another. It then branches: a complete mission moves to rewards,
	/// otherwise revive or Next is shown.
	/// </summary>
	private void ProcessMissionTasks()
	{
		if (!HasValidTasks())
		{
			ButtonNextSetActive(true);
			ProcessDisplayState(DisplayState.ReadyToFinish);
			return;
		}
		IList<MissionTask> tasks = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks;
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
		{
			if (tasks[i].IsComplete && !tasks[i].HasPlayerBeenRewarded)
			{
				Log.Debug(this, "Mission task {0} is complete and is now being rewarded", i);
				// The flag is set before the animation plays, so a later call, such as after a
				// task skip, won't animate the same task again.
				tasks[i].HasPlayerBeenRewarded = true;
				goTweenChain.append(_missionTaskDisplaysCurrent[i].GetUpdateStateToCompleteAnimation(tasks[i]));
			}
		}
		if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.IsComplete)
		{
			TryHideHintDisplay();
			// Slides the current row left by one screen width once the task animations finish.
			goTweenChain.append(GetCompleteMissionTaskSlideOutTween(SLIDE_IN_OUT_ANIMATION_DURATION, new Vector3(-UIRoot.GetScaledScreenDimensions().x, 0f, 0f)));
			// Captured before `TryLoadNextMission` can replace `CurrentMission`. The reward steps
			// read the completed mission's rewards from here.
			_lastMission = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission;
			// Read before the flag is set true below, so it tells whether this mission had already
			// been rewarded on an earlier run.
			bool wasRewarded = _lastMission.HasPlayerBeenRewarded;
			if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.IsLocalMission)
			{
				// Only local missions raise the player level shown in the level-up panel.
				SingletonMonoBehaviour<MissionManager>.instance.PlayerLevel++;
			}
			SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.HasPlayerBeenRewarded = true;
			SingletonMonoBehaviour<StatisticsManager>.instance.ResetCurrentStatistics();
			SingletonMonoBehaviour<MissionManager>.instance.TryLoadNextMission();
			// The reward screens show for a newly loaded mission, and for the last mission the first
			// time it is finished; a last mission finished again only shows its tasks once more.
			if (!SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.HasPlayerBeenRewarded || !wasRewarded)
			{
				goTweenChain.setOnCompleteHandler(delegate
				{
					ProcessDisplayState(DisplayState.ProcessMissionReward);
				});
			}
			else
			{
				goTweenChain.setOnCompleteHandler(delegate
				{
					ProcessDisplayState(DisplayState.ProcessNewMission);
				});
			}
			// For a complete mission the next step runs from the chain's completion handler, not
			// from a Next press.
			goTweenChain.play();
		}
		else if (_allowRevive)
		{
			// The countdown is started both by `PresentReviveOption` now and by the show tween's
			// completion. `StartReviveCountdownTween` destroys any earlier countdown first, so
			// only the later one keeps running.
			goTweenChain.append(GetReviveButtonShowTween());
			goTweenChain.play();
			ProcessDisplayState(DisplayState.PresentReviveOption);
		}
		else
		{
			// `ReadyToFinish` runs at once and stores `Finished`, so the next Next press opens the
			// game-over menu.
			goTweenChain.append(GetNextButtonShowTween());
			goTweenChain.play();
			ProcessDisplayState(DisplayState.ReadyToFinish);
		}
	}

	/// <summary>
	/// Upgradable items count as owned only at the given level; other items count as owned once
	/// bought at all.
	/// </summary>
	private bool RewardItemIsPurchased(ItemType rewardItem, int rewardItemLevel)
	{
		bool result = false;
		if (rewardItem.GetIsUpgradable())
		{
			if (SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(rewardItem, rewardItemLevel))
			{
				result = true;
			}
		}
		else if (SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(rewardItem))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// When the only reward is an item already owned, with no currency, the level-up panel is
	/// skipped. Otherwise the panel scales from 0 to 1 over 0.25 s and then the item or currency
	/// step runs.
	/// </summary>
	private void ProcessMissionReward()
	{
		if (_lastMission.HasRewardItem && RewardItemIsPurchased(_lastMission.RewardItem, _lastMission.RewardItemLevel) && !_lastMission.HasRewardCurrency)
		{
			if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission != _lastMission)
			{
				ProcessDisplayState(DisplayState.ProcessNewMission);
			}
			else
			{
				ProcessDisplayState(DisplayState.Finished);
			}
			return;
		}
		// Shows the new level and its name; for example, level 7 gives "7: " followed by the level
		// name.
		_missionLevelUpMissionName.text = string.Format("{0}: {1}", SingletonMonoBehaviour<MissionManager>.instance.PlayerLevel, SingletonMonoBehaviour<MissionManager>.instance.PlayerLevelName);
		_missionLevelUpContainer.gameObject.SetActive(true);
		_missionLevelUpContainer.localScale = Vector3.zero;
		AbstractGoTween abstractGoTween = _missionLevelUpContainer.LocalScaleTo(0.25f, Vector3.one, false, true, GoEaseType.BackOut);
		abstractGoTween.setOnCompleteHandler(delegate
		{
			if (_lastMission.HasRewardItem && !RewardItemIsPurchased(_lastMission.RewardItem, _lastMission.RewardItemLevel))
			{
				ProcessDisplayState(DisplayState.ProcessMissionRewardItem);
			}
			else
			{
				ProcessDisplayState(DisplayState.ProcessMissionRewardCurrency);
			}
		});
		abstractGoTween.play();
	}

	/// <summary>
	/// Sets only the y of the name and icon, keeping x and z. The two level-label cases share y −68
	/// and 3; a wrapped name alone gives −74 and 9; a plain name gives −88 and −5.
	/// </summary>
	private void AdjustedRewardNameAndLevelPostions(bool showLevelLabel, bool nameHasWrapped = false)
	{
		float iconY = -5f;
		float iconYNameWrapped = 9f;
		float iconYLevelLabel = 3f;
		float nameY = -88f;
		float nameYNameWrapped = -74f;
		float nameYLevelLabel = -68f;
		if (showLevelLabel && !nameHasWrapped)
		{
			_missionRewardItemName.transform.localPosition = new Vector3(_missionRewardItemName.transform.localPosition.x, nameYLevelLabel, _missionRewardItemName.transform.localPosition.z);
			_missionRewardItemIcon.transform.localPosition = new Vector3(_missionRewardItemIcon.transform.localPosition.x, iconYLevelLabel, _missionRewardItemIcon.transform.localPosition.z);
		}
		if (showLevelLabel && nameHasWrapped)
		{
			_missionRewardItemName.transform.localPosition = new Vector3(_missionRewardItemName.transform.localPosition.x, nameYLevelLabel, _missionRewardItemName.transform.localPosition.z);
			_missionRewardItemIcon.transform.localPosition = new Vector3(_missionRewardItemIcon.transform.localPosition.x, iconYLevelLabel, _missionRewardItemIcon.transform.localPosition.z);
		}
		if (!showLevelLabel && nameHasWrapped)
		{
			_missionRewardItemName.transform.localPosition = new Vector3(_missionRewardItemName.transform.localPosition.x, nameYNameWrapped, _missionRewardItemName.transform.localPosition.z);
			_missionRewardItemIcon.transform.localPosition = new Vector3(_missionRewardItemIcon.transform.localPosition.x, iconYNameWrapped, _missionRewardItemIcon.transform.localPosition.z);
		}
		if (!showLevelLabel && !nameHasWrapped)
		{
			_missionRewardItemName.transform.localPosition = new Vector3(_missionRewardItemName.transform.localPosition.x, nameY, _missionRewardItemName.transform.localPosition.z);
			_missionRewardItemIcon.transform.localPosition = new Vector3(_missionRewardItemIcon.transform.localPosition.x, iconY, _missionRewardItemIcon.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Fills the item panel, lays it out for a wrapped name or a level label, and slides it in from
	/// the right. The item is granted when the slide ends. Next then appears, and the following
	/// step waits for a Next press.
	/// </summary>
	private void ProcessMissionRewardItem()
	{
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		_missionRewardContainerItem.transform.SetLocalPosition(UIRoot.GetScaledScreenDimensions().x, float.PositiveInfinity, float.PositiveInfinity);
		// Shrinking is turned off and the scale reset before the text is set, so the wrap test
		// below measures at a fixed size, not at one left from a previous reward.
		_missionRewardItemName.shrinkToFit = false;
		_missionRewardItemName.transform.localScale = new Vector3(26f, 26f, 1f);
		_missionRewardItemName.text = _lastMission.RewardItem.GetName();
		// processedText differs from text when NGUI has wrapped the name, so nameHasWrapped means
		// the name took more than one line.
		bool nameHasWrapped = !string.Equals(_missionRewardItemName.processedText, _missionRewardItemName.text, StringComparison.InvariantCultureIgnoreCase);
		if (_lastMission.RewardItemLevel > 0)
		{
			_missionRewardItemLevel.LocalizeText("LABEL_REWARD_LEVEL", true, true, _lastMission.RewardItemLevel.ToString());
			// With a level label there is room for one name line only, so a wrapped name is shrunk
			// to fit, and the layout is then treated as unwrapped.
			if (nameHasWrapped)
			{
				_missionRewardItemName.ShrinkToFitLineWidth(_missionRewardItemName.lineWidth);
				nameHasWrapped = false;
			}
			AdjustedRewardNameAndLevelPostions(true, nameHasWrapped);
		}
		else
		{
			_missionRewardItemLevel.text = string.Empty;
			AdjustedRewardNameAndLevelPostions(false, nameHasWrapped);
		}
		// After the shrink above, `nameHasWrapped` can only still be true when there is no level,
		// so the larger bounds apply to a wrapped name or to any level label.
		if (nameHasWrapped || _lastMission.RewardItemLevel > 0)
		{
			_missionRewardItemIcon.ChangeSprite(_lastMission.RewardItem.GetIcon(), _missionRewardItemIconMaxDimensionsWithExtendedNameAndLevel);
		}
		else
		{
			_missionRewardItemIcon.ChangeSprite(_lastMission.RewardItem.GetIcon(), _missionRewardItemIconMaxDimensions);
		}
		_missionRewardContainerItem.gameObject.SetActive(true);
		AbstractGoTween abstractGoTween = _missionRewardContainerItem.LocalPositionTo(0.5f, Vector3.zero, false, true, GoEaseType.BackOut);
		abstractGoTween.PlaySoundOnStart("MenuMissionItemRewarded");
		// Ownership is recorded only when a `PurchaseManager` exists, and only after the panel has
		// slid in. `OnTryPurchase` is then raised with the item and `true`.
		if (SingletonMonoBehaviour<PurchaseManager>.instance)
		{
			abstractGoTween.setOnCompleteHandler(delegate
			{
				if (_lastMission.RewardItem.GetIsUpgradable())
				{
					SingletonMonoBehaviour<PurchaseManager>.instance.SetIsPurchased(_lastMission.RewardItem, _lastMission.RewardItemLevel);
				}
				else
				{
					SingletonMonoBehaviour<PurchaseManager>.instance.SetIsPurchased(_lastMission.RewardItem);
				}
				ActionUtils.TryCall(PurchaseManager.OnTryPurchase, _lastMission.RewardItem, true);
			});
		}
		goTweenChain.append(abstractGoTween);
		goTweenChain.append(GetNextButtonShowTween());
		goTweenChain.play();
		// Stores the following step for the Next press: currency if any, else the new mission,
		// else finish when no new mission was loaded.
		if (_lastMission.HasRewardCurrency)
		{
			_displayState = DisplayState.ProcessMissionRewardCurrency;
		}
		else if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission != _lastMission)
		{
			_displayState = DisplayState.ProcessNewMission;
		}
		else
		{
			_displayState = DisplayState.Finished;
		}
	}

	/// <summary>
	/// Hides Next, slides any item panel out to the left, then slides the currency panel in and
	/// counts the amount up over 0.5 s. The balance display is updated in step, the label punches,
	/// and Next returns.
	/// </summary>
	private void ProcessMissionRewardCurrency()
	{
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		goTweenChain.append(GetNextButtonHideTween());
		float x = UIRoot.GetScaledScreenDimensions().x;
		if (_lastMission.HasRewardItem)
		{
			Vector3 localPosition = _missionRewardContainerItem.transform.localPosition;
			localPosition.x = -x;
			goTweenChain.append(_missionRewardContainerItem.LocalPositionTo(0.5f, localPosition, false, true, GoEaseType.BackIn));
		}
		_missionRewardContainerCurrency.transform.SetLocalPosition(x, float.PositiveInfinity, float.PositiveInfinity);
		if (_lastMission.RewardCurrencyType == CurrencyType.Coins)
		{
			// Writing 0 through the property resets the label, so the count-up starts from zero.
			RewardCoins = 0;
		}
		else
		{
			RewardGems = 0;
		}
		_missionRewardContainerCurrency.gameObject.SetActive(true);
		AbstractGoTween abstractGoTween = _missionRewardContainerCurrency.LocalPositionTo(0.5f, Vector3.zero, false, true, GoEaseType.BackOut);
		abstractGoTween.PlaySoundOnStart("MenuMissionItemRewarded");
		float countUpDuration = 0.5f;
		// The name must match the property being tweened; both properties write the same field and
		// differ only in suffix. For example, 250 gems counts the label from 0 to 250 with the gem
		// suffix.
		string propertyName = _lastMission.RewardCurrencyType != CurrencyType.Coins ? "RewardGems" : "RewardCoins";
		AbstractGoTween countUpTween = Go.to(this, countUpDuration, new GoTweenConfig().intProp(propertyName, _lastMission.RewardCurrencyAmount).setEaseType(GoEaseType.ExpoOut));
		// The balance display's update starts together with the count-up and uses the same
		// duration, so the two move in step.
		countUpTween.setOnStartHandler(MenuPageCurrencyBalance.GetUpdateCurrencyBalanceTweenHandler(_lastMission.RewardCurrencyType, _lastMission.RewardCurrencyAmount, countUpDuration, true, false));
		countUpTween.setOnCompleteHandler(delegate
		{
			_missionRewardCurrencyAmount.transform.PunchLocalScale(0.3f, 1.2f);
		});
		goTweenChain.append(abstractGoTween);
		goTweenChain.append(countUpTween);
		goTweenChain.append(GetNextButtonShowTween());
		goTweenChain.play();
		// Next then either shows the new mission or, when none was loaded, finishes.
		if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission != _lastMission)
		{
			_displayState = DisplayState.ProcessNewMission;
		}
		else
		{
			_displayState = DisplayState.Finished;
		}
	}

	/// <summary>
	/// Hides Next, closes the level-up panel, and slides the last reward panel out. It then fills
	/// the next row with the new mission's tasks and slides it in. `Finished` is stored, so the
	/// next Next press leaves the page.
	/// </summary>
	private void ProcessNewMission()
	{
		IList<MissionTask> tasks = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks;
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		goTweenChain.append(GetNextButtonHideTween());
		// This tween isn't part of the chain, so the panel shrinks at once, alongside the Next
		// button hiding.
		_missionLevelUpContainer.LocalScaleTo(0.25f, Vector3.zero, false, true, GoEaseType.BackIn);
		// When currency was shown, the item panel was already moved out in
		// `ProcessMissionRewardCurrency`, so only one panel needs sliding here.
		if (_lastMission.HasRewardCurrency)
		{
			Vector3 localPosition = _missionRewardContainerCurrency.transform.localPosition;
			localPosition.x = -UIRoot.GetScaledScreenDimensions().x;
			goTweenChain.append(_missionRewardContainerCurrency.LocalPositionTo(SLIDE_IN_OUT_ANIMATION_DURATION, localPosition, false, true, GoEaseType.BackIn));
		}
		else if (_lastMission.HasRewardItem)
		{
			Vector3 localPosition = _missionRewardContainerItem.transform.localPosition;
			localPosition.x = -UIRoot.GetScaledScreenDimensions().x;
			goTweenChain.append(_missionRewardContainerItem.LocalPositionTo(SLIDE_IN_OUT_ANIMATION_DURATION, localPosition, false, true, GoEaseType.BackIn));
		}
		foreach (MissionTask item in tasks)
		{
			// `TryComplete` runs on each new task before its row is drawn, so the row shows the
			// result.
			item.TryComplete();
		}
		for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
		{
			// Passes `true` in the same slot that `OnBeforeShow` fills with
			// `HasPlayerBeenRewarded`.
			_missionTaskDisplaysNext[i].UpdateState(tasks[i], true);
		}
		goTweenChain.append(GetNextMissionTaskSlideInTween(SLIDE_IN_OUT_ANIMATION_DURATION, new Vector3(-UIRoot.GetScaledScreenDimensions().x, 0f, 0f), SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Name));
		_displayState = DisplayState.Finished;
		goTweenChain.append(GetNextButtonShowTweenAfterMissionCompletionHintDisplayTween());
		// The currency balance button, disabled in `OnBeforeShow`, is enabled again only after the
		// whole slide-in ends.
		goTweenChain.setOnCompleteHandler(delegate
		{
			MenuPageCurrencyBalance.ButtonEnabled = true;
		});
		goTweenChain.play();
	}

	private void PresentReviveOption()
	{
		StartReviveCountdownTween();
	}

	/// <summary>
	/// Stores `Finished` so the next Next press opens the game-over menu, and offers the skip hint
	/// unless another hint is open.
	/// </summary>
	private void ProcessDisplayStateReadyToFinish()
	{
		_displayState = DisplayState.Finished;
		MenuPageCurrencyBalance.ButtonEnabled = true;
		if (_hintDisplayInstance == null)
		{
			TryShowSkipMissionHintDisplay();
		}
	}

	private void ProcessDisplayStateFinished()
	{
		MenuPageManager.ShowMenu("GameOver");
	}

	/// <summary>
	/// Closes any hint, gives back the currency button, and clears `_lastMission`, so the next
	/// showing allows skips and starts its flow afresh.
	/// </summary>
	protected override void OnBeforeHide(MenuPageStackDirection direction)
	{
		base.OnBeforeHide(direction);
		TryHideHintDisplay();
		MenuPageCurrencyBalance.ButtonEnabled = true;
		ButtonNextSetActive(false);
		_lastMission = null;
	}

	/// <summary>
	/// Stops the countdown and recomputes the price tier the same way as `InitializeReviveButton`.
	/// If the purchase succeeds at once the game revives. Otherwise the callback revives after a
	/// successful currency pack purchase, or restarts the countdown.
	/// </summary>
	private void ButtonRevive_Click()
	{
		StopReviveCountdownTimerTween();
		ItemTypeData data = ItemType.Revive.GetData();
		int statistic = SingletonMonoBehaviour<StatisticsManager>.instance.GetStatistic(StatisticType.RevivesUsed, StatisticStoreType.Current);
		int levelIndex = Mathf.Min(data.Levels.Length - 1, statistic);
		_buttonReviveLabel.LocalizeText("MENU_MISSION_REVIVE_BUTTON_" + data.Levels[levelIndex].CurrencyType.ToString().ToUpper(), true, false, data.Levels[levelIndex].Cost);
		// Revive is marked not owned first, so each revive can be bought again. The level bought
		// is levelIndex + 1, the next paid tier.
		SingletonMonoBehaviour<PurchaseManager>.instance.SetIsNotPurchased(ItemType.Revive);
		// For example, with no revives used this run, `levelIndex` is 0 and level 1 is bought.
		if (SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchaseOrPromptForCurrencyPack(ItemType.Revive, levelIndex + 1, delegate(bool currencyPackPurchaseResult)
		{
			if (currencyPackPurchaseResult)
			{
				SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchase(ItemType.Revive, levelIndex + 1);
				SingletonMonoBehaviour<GameStatus>.instance.ReviveGame();
			}
			else
			{
				StartReviveCountdownTween();
			}
		}))
		{
			SingletonMonoBehaviour<GameStatus>.instance.ReviveGame();
		}
	}

	private void ButtonNext_Click()
	{
		// Runs whatever step the last step stored, for example `Finished` after `ReadyToFinish`.
		ProcessDisplayState(_displayState);
	}

	private void ButtonSkipMissionTask1_Click()
	{
		// The skip hint is anchored to task 1's skip button, so pressing that button closes the
		// hint.
		if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.HasAnIncompleteSkipTaskTask)
		{
			TryHideHintDisplay();
		}
		ConfirmMissionTaskSkip(0);
	}

	private void ButtonSkipMissionTask2_Click()
	{
		ConfirmMissionTaskSkip(1);
	}

	private void ButtonSkipMissionTask3_Click()
	{
		ConfirmMissionTaskSkip(2);
	}

	/// <summary>
	/// Ignored while a completed mission is being shown, and for tasks already complete. On
	/// confirmation, the coins are taken and the task is forced complete. Revive and Next are then
	/// hidden, and `ProcessMissionTasks` animates the newly completed task.
	/// </summary>
	private void ConfirmMissionTaskSkip(int taskIndex)
	{
		if (_lastMission != null)
		{
			return;
		}
		MissionTask taskToSkip = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks[taskIndex];
		// The cost is read before the dialog opens; the same value is shown in the message and
		// charged on Yes.
		int taskSkipCost = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.TaskSkipCost;
		if (!taskToSkip.IsComplete)
		{
			// `"N0"` shows the cost with group separators, for example "1,500".
			string message = SingletonMonoBehaviour<LocalizationManager>.instance.GetEx("MISSION_TASK_SKIP_MESSAGE", true, taskSkipCost.ToString("N0")).text;
			MessageBox.Show(message, "MISSION_TASK_SKIP_TITLE", MessageBoxButtonStyle.YesNo, delegate(bool result)
			{
				if (result && SingletonMonoBehaviour<PurchaseManager>.instance.TryDecrementCurrencyOrOrPromptForCurrencyPack(CurrencyType.Coins, taskSkipCost))
				{
					taskToSkip.TryComplete(true);
					GoTweenChain goTweenChain = new GoTweenChain(new GoTweenCollectionConfig().onComplete(delegate
					{
						ProcessMissionTasks();
					}));
					// Hiding revive stops the countdown, and the hide tween's completion ends the
					// game when `GameStatus` exists, so a skip gives up the revive.
					if (_buttonRevive.activeSelf)
					{
						StopReviveCountdownTimerTween();
						goTweenChain.append(GetReviveButtonHideTween());
					}
					goTweenChain.append(GetNextButtonHideTween());
					goTweenChain.play();
				}
			});
		}
	}

	/// <summary>
	/// Every loop here indexes tasks 0 to `MISSION_TASK_MIN_MAX` − 1, so any other task count is
	/// rejected before indexing. Each failure is logged and returns false.
	/// </summary>
	private bool HasValidTasks()
	{
		if (SingletonMonoBehaviour<MissionManager>.instance == null)
		{
			Log.Error(this, "MissionManager instance not found.");
			return false;
		}
		if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission == null)
		{
			Log.Error(this, "Current mission not found.");
			return false;
		}
		if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks.Count != MissionManager.MISSION_TASK_MIN_MAX)
		{
			Log.Error(this, "3 mission tasks for current mission do not exist.");
			return false;
		}
		return true;
	}

	private void TryHideHintDisplay()
	{
		if (_hintDisplayInstance != null)
		{
			_hintDisplayInstance.HideAndDestroy();
			// The field is cleared so that the guards in both show methods let a new hint open.
			_hintDisplayInstance = null;
		}
	}

	/// <summary>
	/// The skip hint is anchored to the skip button of display 0, the top row.
	/// </summary>
	private void TryShowSkipMissionHintDisplay()
	{
		if (_lastMission == null && _hintDisplayInstance == null && SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.HasAnIncompleteSkipTaskTask)
		{
			MissionTaskDisplay missionTaskDisplay = _missionTaskDisplaysCurrent[0];
			_hintDisplayInstance = _hintDisplayPrefab.ShowModal(missionTaskDisplay._buttonSkip.transform, Vector3.zero, "LABEL_HINT_SKIP_MISSIONS");
		}
	}

	private void TryShowCompleteMissionsHintDisplay(MissionTaskDisplay missionTaskDisplay)
	{
		// The flag is saved before the hint shows, so even a hint closed at once is never shown
		// again.
		if (missionTaskDisplay != null && _hintDisplayInstance == null && !HasShownMissionCompletionHint)
		{
			HasShownMissionCompletionHint = true;
			// Offsets the hint by a quarter of the background's scale; for example, a scale of
			// (400, 100, 1) gives (100, 25, 0.25).
			Vector3 localOffset = missionTaskDisplay._backgroundIncomplete.transform.localScale / 4f;
			_hintDisplayInstance = _hintDisplayPrefab.ShowModal(missionTaskDisplay.transform, localOffset, "LABEL_HINT_COMPLETE_MISSIONS");
		}
	}

	/// <summary>
	/// The name shrinks from time 0, and row i starts at i × duration. With 0.33 s, the rows start
	/// at 0, 0.33 and 0.66, and the last ends near 0.99 s.
	/// </summary>
	private AbstractGoTween GetCompleteMissionTaskSlideOutTween(float durationPerTask, Vector3 localPositionShift)
	{
		GoTweenFlow goTweenFlow = new GoTweenFlow();
		goTweenFlow.autoRemoveOnComplete = true;
		float startTime = 0f;
		goTweenFlow.insert(0f, _missionTaskMissionName.transform.LocalScaleTo(durationPerTask, Vector3.zero, false, false, GoEaseType.BackIn));
		for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
		{
			// Targets are computed from the rows' positions when the tween is built, so the rows
			// must already be at rest.
			goTweenFlow.insert(startTime, _missionTaskDisplaysCurrent[i].transform.LocalPositionTo(durationPerTask, _missionTaskDisplaysCurrent[i].transform.localPosition + localPositionShift, false, false, GoEaseType.BackIn));
			startTime += durationPerTask;
		}
		return goTweenFlow;
	}

	private AbstractGoTween GetNextMissionTaskSlideInTween(float durationPerTask, Vector3 localPositionShift, string nextMissionName)
	{
		GoTweenFlow goTweenFlow = new GoTweenFlow();
		goTweenFlow.autoRemoveOnComplete = true;
		// The text and zero scale are applied when the tween is built, not when it plays.
		_missionTaskMissionName.text = nextMissionName;
		_missionTaskMissionName.transform.localScale = Vector3.zero;
		float startTime = 0f;
		goTweenFlow.insert(0f, _missionTaskMissionName.transform.LocalScaleTo(durationPerTask, _missionTaskMissionNameVisibleLocalScale, false, false, GoEaseType.BackOut));
		for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
		{
			// Each row starts half a duration later than in the slide-out. With 0.33 s, the rows
			// start at 0.165, 0.495 and 0.825, and the last ends near 1.155 s.
			goTweenFlow.insert(startTime + durationPerTask / 2f, _missionTaskDisplaysNext[i].transform.LocalPositionTo(durationPerTask, _missionTaskDisplaysNext[i].transform.localPosition + localPositionShift, false, false, GoEaseType.BackOut));
			startTime += durationPerTask;
		}
		return goTweenFlow;
	}

	/// <summary>
	/// The flag is checked when the tween is built. If the hint is still unseen, the chain opens it
	/// on start, waits 5 s, and only then shows Next.
	/// </summary>
	private AbstractGoTween GetNextButtonShowTweenAfterMissionCompletionHintDisplayTween()
	{
		if (HasShownMissionCompletionHint)
		{
			return GetNextButtonShowTween();
		}
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		goTweenChain.SetOnStartHandler(delegate
		{
			// During a mission completion the hint points at the new mission's top row; otherwise
			// it points at the current top row.
			TryShowCompleteMissionsHintDisplay(_lastMission != null ? _missionTaskDisplaysNext[0] : _missionTaskDisplaysCurrent[0]);
		});
		goTweenChain.appendDelay(5f);
		goTweenChain.append(GetNextButtonShowTween());
		return goTweenChain;
	}

	/// <summary>
	/// On start the button is zeroed and activated, so it grows from nothing. Activation goes
	/// through `ButtonNextSetActive`, so the skip condition can still keep it hidden.
	/// </summary>
	private AbstractGoTween GetNextButtonShowTween()
	{
		AbstractGoTween abstractGoTween = _buttonNext.transform.LocalScaleTo(0.25f, _nextButtonVisibleLocalScale, false, false, GoEaseType.BackOut);
		abstractGoTween.setOnStartHandler(delegate
		{
			_buttonNext.transform.localScale = Vector3.zero;
			ButtonNextSetActive(true);
		});
		return abstractGoTween;
	}

	private AbstractGoTween GetNextButtonHideTween()
	{
		AbstractGoTween abstractGoTween = _buttonNext.transform.LocalScaleTo(0.25f, Vector3.zero, false, false, GoEaseType.BackIn);
		abstractGoTween.setOnStartHandler(delegate
		{
			// The hardware button is disabled as soon as shrinking starts, so it can't be pressed
			// mid-animation. Full deactivation waits for the end.
			_buttonNextHardware.enabled = false;
		});
		abstractGoTween.setOnCompleteHandler(delegate
		{
			_buttonNext.transform.localScale = Vector3.zero;
			ButtonNextSetActive(false);
		});
		return abstractGoTween;
	}

	private AbstractGoTween GetReviveButtonShowTween()
	{
		AbstractGoTween abstractGoTween = _buttonRevive.transform.LocalScaleTo(0.25f, Vector3.one, false, false, GoEaseType.BackOut);
		abstractGoTween.setOnStartHandler(delegate
		{
			_buttonRevive.transform.localScale = Vector3.zero;
			_buttonRevive.SetActive(true);
		});
		// The countdown starts only once the button is fully shown.
		abstractGoTween.setOnCompleteHandler(delegate
		{
			StartReviveCountdownTween();
		});
		return abstractGoTween;
	}

	private AbstractGoTween GetReviveButtonHideTween()
	{
		AbstractGoTween abstractGoTween = _buttonRevive.transform.LocalScaleTo(0.25f, Vector3.zero, false, false, GoEaseType.BackIn);
		// This hide is used both when the countdown runs out and after a task skip; either way,
		// revive is withdrawn and the game is ended.
		abstractGoTween.setOnCompleteHandler(delegate
		{
			_buttonRevive.transform.localScale = Vector3.zero;
			_buttonRevive.SetActive(false);
			if (SingletonMonoBehaviour<GameStatus>.instance != null)
			{
				_allowRevive = false;
				SingletonMonoBehaviour<GameStatus>.instance.EndGame(false);
			}
		});
		return abstractGoTween;
	}

	private void StopReviveCountdownTimerTween()
	{
		if (_reviveCountdownTween != null)
		{
			_reviveCountdownTween.destroy();
		}
		// Cleared even when already null, so a later stop is harmless.
		_reviveCountdownTween = null;
	}

	/// <summary>
	/// Restarts the countdown from full. The slider drains over `REVIVE_COUNTDOWN_TIME`, 5 s by
	/// default, then revive hides and ends the game, and Next shows (perhaps after the hint). When
	/// the chain ends it stores `Finished` via `ReadyToFinish`.
	/// </summary>
	private void StartReviveCountdownTween()
	{
		StopReviveCountdownTimerTween();
		float countdownTime = SettingsManager.GetFloat("REVIVE_COUNTDOWN_TIME", 5f);
		ReviveCountdownPosition = 1f;
		GoTweenChain goTweenChain = new GoTweenChain(new GoTweenCollectionConfig().onComplete(delegate
		{
			_allowRevive = false;
			ProcessDisplayState(DisplayState.ReadyToFinish);
		}));
		goTweenChain.append(new GoTween(this, countdownTime, new GoTweenConfig().floatProp("ReviveCountdownPosition", 0f)));
		goTweenChain.append(GetReviveButtonHideTween());
		goTweenChain.append(GetNextButtonShowTweenAfterMissionCompletionHintDisplayTween());
		goTweenChain.play();
		// Stored so that a revive press or a task skip can destroy the countdown before the game
		// ends.
		_reviveCountdownTween = goTweenChain;
	}
}
