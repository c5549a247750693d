/*
 * Drives the pause menu, a tabbed scrolling page. Its Help tab lists a display for each skill, and
 * its Missions tab shows the current mission's tasks. Button handlers exit, restart or unpause the
 * game through GameStatus. Each time the page is about to show, RefreshMission pushes the current
 * mission's tasks into the displays that PopulateMissionsTab created, so the Missions tab must be
 * populated before the first show. The layout is aligned again one frame after the app resumes.
 */
using ZensaLor;
using UnityEngine;

public class MenuPageScrollPaused : MenuPageScrollableTabbed
{
    public SkillHelpDisplay _skillHelpDisplayPrefab;
    public UIAlign[] _dividers;
    public UIAlign _missionContainer;
    public MissionTaskDisplay _missionTaskDisplayPrefab;
    public MenuPageButtonSoundMusicToggle _musicToggleButton;
    /// <summary>
    /// Filled by PopulateMissionsTab. In RefreshMission, index i shows task i of the current
    /// mission.
    /// </summary>
    private MissionTaskDisplay[] _missionTaskDisplaysCurrent;
    
    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);
        RefreshMission();
    }
    
    /// <summary>
    /// Returns early with a logged error, changing nothing, when the manager or the mission is
    /// missing or the task count is off. Otherwise it updates each task display, relabels the
    /// Missions tab button with the mission name and makes Missions the visible tab.
    /// </summary>
    private void RefreshMission()
    {
        if (SingletonMonoBehaviour<MissionManager>.instance == null)
        {
            Log.Error(this, "MissionManager instance not found.");
            return;
        }

        if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission == null)
        {
            Log.Error(this, "Current mission not found.");
            return;
        }

        // Exactly MISSION_TASK_MIN_MAX tasks are required because the display array holds that
        // many slots; any other count leaves the previous display untouched.
        if (SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks.Count != MissionManager.MISSION_TASK_MIN_MAX)
        {
            Log.Error(this, "3 mission tasks for current mission do not exist.");
            return;
        }

        for (int i = 0; i < MissionManager.MISSION_TASK_MIN_MAX; i++)
        {
            _missionTaskDisplaysCurrent[i].UpdateState(SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Tasks[i], true);
        }

        var missionTabConfiguration = GetTabConfiguration("Missions");
        missionTabConfiguration._button._buttonLabel.text = SingletonMonoBehaviour<MissionManager>.instance.CurrentMission.Name;

        // Switching only when needed avoids calling ShowTabImmediate and its scroll recalculation
        // again when Missions is already current.
        if (CurrentTab != missionTabConfiguration)
        {
            ShowTabImmediate(missionTabConfiguration, true);
        }
    }
    
    protected override void ShowTabImmediate(TabConfiguration tab, bool recalculateScrollContents)
    {
        base.ShowTabImmediate(tab, recalculateScrollContents);
        // Only the Missions tab retitles the page. Other tabs leave the title label as
        // base.ShowTabImmediate left it.
        if (tab._name == "Missions")
        {
            _titleLabel.LocalizeText("MENU_PAUSED_TITLE");
        }
    }
    
    private void OnApplicationPause(bool didPause)
    {
        // Unity calls this with false when the app resumes. Alignment is deferred to the next
        // frame rather than run inside the resume callback.
        if (!didPause)
        {
            this.CallNextFrame(AlignChildren);
        }
    }
    
    private void ButtonHome_Click()
    {
        SingletonMonoBehaviour<GameStatus>.instance.ExitGame();
    }

    private void ButtonRestart_Click()
    {
        SingletonMonoBehaviour<GameStatus>.instance.RestartGame();
    }

    private void ButtonPlay_Click()
    {
        SingletonMonoBehaviour<GameStatus>.instance.UnpauseGame();
    }
    
    /// <summary>
    /// Back acts like Play, so leaving the page unpauses the game.
    /// </summary>
    protected override void ButtonBack_Click()
    {
        ButtonPlay_Click();
    }
    
    protected override void PopulateTab(TabConfiguration tab)
    {
        if (tab._name == "Help")
        {
            PopulateHelpTab(tab);
        }
        else if (tab._name == "Missions")
        {
            PopulateMissionsTab(tab);
        }
        else
        {
            base.PopulateTab(tab);
        }
    }
    
    private void PopulateMissionsTab(TabConfiguration tab)
    {
        // Slots are filled from the bottom up. With a prefab Height of 100, slot 2 sits at y 0,
        // slot 1 at y 100 and slot 0 at y 200, so task 0 ends up highest.
        _missionTaskDisplaysCurrent = new MissionTaskDisplay[MissionManager.MISSION_TASK_MIN_MAX];
        var localPosition = Vector3.zero;
        _missionTaskDisplaysCurrent[2] = InstantiateMissionTaskDisplay(_missionContainer.transform, localPosition);
        localPosition.y += _missionTaskDisplayPrefab.Height;
        _missionTaskDisplaysCurrent[1] = InstantiateMissionTaskDisplay(_missionContainer.transform, localPosition);
        localPosition.y += _missionTaskDisplayPrefab.Height;
        _missionTaskDisplaysCurrent[0] = InstantiateMissionTaskDisplay(_missionContainer.transform, localPosition);
    }
    
    private MissionTaskDisplay InstantiateMissionTaskDisplay(Transform parentTransform, Vector3 localPosition)
    {
        var instance = (MissionTaskDisplay)Instantiate(_missionTaskDisplayPrefab);
        // Assigning transform.parent keeps the world transform, so the prefab's local scale is
        // restored afterwards and the position is set in the container's local space.
        instance.transform.parent = parentTransform;
        instance.transform.localScale = _missionTaskDisplayPrefab.transform.localScale;
        instance.transform.localPosition = localPosition;
        instance.RemoveSkipButton();
        return instance;
    }
    
    private void PopulateHelpTab(TabConfiguration tab)
    {
        // One skills header comes first, then one help entry per skill in the order of
        // UpgradableItem.Skill.Items.
        var header = InstantiateHeader(tab, "MENU_GENERIC_CATEGORY_SKILLS");
        tab.Elements.Add(header);

        foreach (var skill in UpgradableItem.Skill.Items)
        {
            var skillHelpDisplay = InstantiateSkillHelpDisplay(tab, skill);
            tab.Elements.Add(skillHelpDisplay);
        }
    }
    
    private SkillHelpDisplay InstantiateSkillHelpDisplay(TabConfiguration tab, ItemType skill)
    {
        var instance = (SkillHelpDisplay)Instantiate(_skillHelpDisplayPrefab);
        instance.transform.parent = tab._content.transform;
        instance.transform.localScale = _skillHelpDisplayPrefab.transform.localScale;
        instance.Initialize(skill);
        instance.gameObject.SetActive(true);
        return instance;
    }
    
    public override void AlignChildren()
    {
        base.AlignChildren();
        // Runs after base alignment, so RelativeOffset reflects the new layout. An active divider
        // at an x offset of 2 or more is deactivated, and this method never turns one back on.
        foreach (var divider in _dividers)
        {
            if (divider.gameObject.activeSelf)
            {
                if (divider.RelativeOffset.x >= 2)
                {
                    divider.gameObject.SetActive(false);
                }
            }
        }
    }
    
    private void ButtonToggleMusic_Click()
    {
        // SendMessage synchronously calls OnPressUp on the toggle button's components, as a press
        // release would. The track check below therefore runs after the toggle has acted.
        _musicToggleButton.SendMessage("OnPressUp");

        // Music
        ButtonMusic_Click();
    }
    
    private void ButtonMusic_Click()
    {
        var trackName = SingletonMonoBehaviour<LevelGenerator>.instance.MusicTrackName;
        // Starts the level's track only when a name is set, music is enabled and the track is not
        // already playing, so repeat presses do not restart it.
        if (!string.IsNullOrEmpty(trackName) && AudioController.IsMusicEnabled() && !AudioController.IsPlaying(trackName))
        {
            AudioController.PlayMusic(trackName);
        }
    }
}
