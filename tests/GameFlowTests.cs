/*
 * Drives the game through the test host, frame by frame, and checks the startup, debug overlay,
 * gesture, mission and match flows end to end. Each test sets up the static state it relies on,
 * builds a scene or the managers, advances time with Host.Frame or Host.Run, and then asserts on
 * singletons, scene objects and settings. Tests in this class share process-wide statics such as
 * settings and singleton instances, so each one resets the statics that could leak in from an
 * earlier test before using them.
 */
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class GameFlowTests : HostTest
{
	[Fact]
	public void StartUpRunsTheSplashCreatesTheManagersOnceAndLoadsTheMainLevel()
	{
		((IList<string>)typeof(MultiLevelGameObjectManager).GetField("_isLoadedRecord", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
		SetStatic(typeof(MainLevelLoader), "_hasStarted", false);
		Host.AddScene("Splash", Scenes.BuildSplash);
		Host.AddScene("Main", () => new GameObject("MainLevelContent"));
		// Scene 0 is the splash, the first scene added; the loader is expected to move on to scene
		// 1, "Main", by itself.
		Host.LoadScene(0);
		var progress = new List<float>();
		// Sixty frames give the asynchronous level load time to report at least one in-between
		// value before it reaches 1.
		for(int i = 0; i < 60; i++)
		{
			Host.Frame();
			progress.Add(MainLevelLoader.LevelLoadProgress);
		}
		Assert.Equal(0f, progress[0]);
		Assert.Contains(progress, p => p > 0f && p < 1f);
		Assert.Equal(1f, progress.Last());
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("MainLevelContent"));
		// The loader object is expected to be gone once loading finishes, while the settings and
		// purchase managers persist into the main level.
		Assert.Null(GameObject.Find("MainLevelLoader"));
		Assert.NotNull(GameObject.Find("SettingsUpdateManager"));
		Assert.Single(Object.FindObjectsOfType(typeof(PurchaseManager)));

		// Firing the splash callback a second time must neither reload the level nor create a
		// second PurchaseManager.
		SplashScreenManager.OnLoadingDetailsAnimateInComplete?.Invoke();
		Host.Run(1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Single(Object.FindObjectsOfType(typeof(PurchaseManager)));
	}

	[Fact]
	public void FrameRateLabelShowsRateTargetTimeScaleAndDifficultyInADebugBuild()
	{
		Scene.Add<GameStatus>("GameStatus");
		Scene.Add<PerformanceManager>("Performance");
		FPS fps = Scene.Add<FPS>("FPS");
		Host.Run(1.1f);
		// At the default frame step of 0.02 s the measured rate is 1 / 0.02 = 50 fps against a 30
		// fps target, at time scale 1.00 and 0.00% difficulty, so the label stays white.
		Assert.Equal("50.00/30fps - 1.00x - 0.00%", fps._uiLabel.text);
		Assert.Equal(Color.white, fps._uiLabel.color);

		// At 0.05 s per frame the rate drops to 1 / 0.05 = 20 fps, below the 30 fps target, which
		// turns the label red; the finally block restores the default step even if the run throws.
		Host.FrameStep = 0.05f;
		try { Host.Run(1.1f); }
		finally { Host.FrameStep = 0.02f; }
		Assert.StartsWith("20.00/30fps", fps._uiLabel.text);
		Assert.Equal(Color.red, fps._uiLabel.color);

		// Outside a debug build a newly added FPS component turns its own GameObject off on its
		// first frame.
		Debug.isDebugBuild = false;
		FPS hidden = Scene.Add<FPS>("ReleaseFPS");
		Host.Frame();
		Assert.False(hidden.gameObject.activeSelf);
	}

	/// <summary>
	/// Three frames after the swipe let the gesture input see the touch begin, move and end before
	/// the caller goes on.
	/// </summary>
	private static void Swipe(float x1, float y1, float x2, float y2)
	{
		Host.Swipe(x1, y1, x2, y2);
		Host.Frames(3);
	}

	[Fact]
	public void GodModeTurnsOnWhenTheConfiguredSwipesAreEnteredInTime()
	{
		// The enabled flag is static, so it is reset first; otherwise an earlier success would
		// make the first assertion below fail.
		SetStatic(typeof(GodModeGestureInput), "_godModeEnabled", false);
		Scenes.Menus(null).gameObject.SetActive(true);
		// The configured sequence is matched by a vertical swipe followed by a horizontal one, as
		// entered below.
		SettingsManager.SetString("GOD_MODE_GESTURE_SEQUENCE", "u-Rx");
		GodModeGestureInput godMode = Scene.Add<GodModeGestureInput>("GodMode");
		Host.Frame();

		Swipe(100, 100, 100, 600);
		// A 3.5 s wait between the two swipes exceeds the allowed swipe interval, so the second
		// swipe restarts the sequence instead of completing it.
		Host.Run(3.5f);
		Swipe(100, 100, 600, 100);
		Assert.False(GodModeGestureInput.GodModeEnabled);
		Assert.True(Logged("Swiped detected after max swipe interval, starting over"));

		// Waiting again clears any partial state; the same two swipes 1 s apart then complete the
		// sequence, enable god mode, report the event, show the message box and switch the
		// component's object off.
		Host.Run(3.5f);
		Swipe(100, 100, 100, 600);
		Host.Run(1f);
		Swipe(100, 100, 600, 100);
		Host.Run(0.5f);
		Assert.True(GodModeGestureInput.GodModeEnabled);
		Assert.False(godMode.gameObject.activeSelf);
		Assert.True(Logged("Event God Mode Enabled"));
		Assert.True(Logged("MessageBox: PWNED!: May the IDDQD be with you! [Ok]"));

		// A sequence the component cannot use leaves a newly added component inactive from the
		// moment it is added, without any frame.
		SettingsManager.SetString("GOD_MODE_GESTURE_SEQUENCE", "xyz");
		GodModeGestureInput off = Scene.Add<GodModeGestureInput>("NoCode");
		Assert.False(off.gameObject.activeSelf);
	}

	[Fact]
	public void MissionTasksCompleteFromStatisticsAndTheNextMissionLoads()
	{
		PurchaseManager purchases = Managers();
		MissionManager missions = SingletonMonoBehaviour<MissionManager>.instance;
		StatisticsManager statistics = SingletonMonoBehaviour<StatisticsManager>.instance;
		Mission first = missions.CurrentMission;
		Assert.Equal("First steps", first.Name);
		Assert.Equal("Run 100m in all", first.Tasks[1].Text);
		Assert.True(missions.HasAnIncompleteSkipTaskTask);

		// One game played completes the first task at once; 60 of the required 100 m shows as
		// progress, and the next 40 m completes the distance task.
		statistics.IncrementStatistic(StatisticType.GamePlayed);
		statistics.IncrementStatistic(StatisticType.Distance, 60);
		Assert.True(first.Tasks[0].IsComplete);
		Assert.False(first.Tasks[1].IsComplete);
		Assert.Equal(60, first.Tasks[1].Progress);
		statistics.IncrementStatistic(StatisticType.Distance, 40);
		Assert.True(first.Tasks[1].IsComplete);
		Assert.False(first.IsComplete);
		// The third task is completed through TryComplete(true), which counts as a skipped task,
		// as the TasksSkipped total of 1 shows.
		Assert.True(first.Tasks[2].TryComplete(true));
		Assert.True(first.IsComplete);
		Assert.True(first.HasUnrewardedTasks);
		Assert.Equal(1, statistics.GetStatistic(StatisticType.TasksSkipped, StatisticStoreType.Total));

		// The next reward is the one for mission 1 until that item is owned; owning level 1 of
		// SkillJump moves the next reward to mission 2.
		MissionRewardData reward = missions.GetNextMissionRewardItem();
		Assert.Equal(1, reward.MissionNumber);
		Assert.Equal(ItemType.SkillJump, reward.RewardItem);
		purchases.SetIsPurchased(ItemType.SkillJump, 1);
		Assert.Equal(2, missions.GetNextMissionRewardItem().MissionNumber);

		// Current statistics are reset before moving on so the second mission's tasks do not start
		// out completed by the first mission's numbers.
		statistics.ResetCurrentStatistics();
		Assert.True(missions.TryLoadNextMission());
		Assert.Equal("Gearing up", missions.CurrentMission.Name);
		Assert.True(missions.HasAnIncompleteVisitStoreTask);
		// The second mission's first task cannot be completed directly; it stays open until the
		// store is visited.
		Assert.False(missions.CurrentMission.Tasks[0].TryComplete());
		Assert.True(missions.TryLoadNextMission());
		Assert.True(missions.TryLoadNextMission());
		// TryLoadNextMission returns false after the last mission and keeps "Unstoppable" as the
		// current mission.
		Assert.False(missions.TryLoadNextMission());
		Assert.Equal("Unstoppable", missions.CurrentMission.Name);
	}

	/// <summary>
	/// Builds a menu manager with four plain pages plus the game status, level generator and
	/// tutorial objects that GameStatus needs, then runs half a second so every page finishes
	/// starting up.
	/// </summary>
	private static MenuPageManager MenusWithPlainPages()
	{
		MenuPageManager menus = Scenes.Menus(null);
		foreach(string page in new[] { "Main", "Paused", "Mission", "GameOver" })
		{
			Scene.Add<MenuPage>(page, null, menus.transform);
		}
		menus.gameObject.SetActive(true);
		Scene.Add<GameStatus>("GameStatus");
		Scene.Add<LevelGenerator>("LevelGenerator");
		Scene.Add<TutorialController>("TutorialController");
		Host.Run(0.5f);
		return menus;
	}

	private static string Showing()
	{
		// Returns the names of all showing pages joined by commas, or an empty string when no page
		// is showing.
		return string.Join(",", Object.FindObjectsOfType(typeof(MenuPage)).Cast<MenuPage>().Where(p => p.IsShowing).Select(p => p.name));
	}

	[Fact]
	public void GameStatusStartsPausesFallsRevivesAndEndsMatches()
	{
		Managers();
		MenusWithPlainPages();
		GameStatus game = SingletonMonoBehaviour<GameStatus>.instance;
		StatisticsManager statistics = SingletonMonoBehaviour<StatisticsManager>.instance;

		MenuPageManager.ShowMenu("Main");
		game.StartGame();
		Host.Run(0.5f);
		Assert.Equal(1, statistics.GetStatistic(StatisticType.GamePlayed, StatisticStoreType.Total));
		Assert.Equal("", Showing());
		Assert.True(AudioController.IsPlaying("LevelMusic"));

		Host.Pause(true);
		Host.Run(0.5f);
		Assert.Equal("Paused", Showing());
		Assert.Equal(GameStatus.State.Paused, game.CurrentState);
		game.UnpauseGame();
		Host.Run(0.5f);
		Assert.Equal(GameStatus.State.Playing, game.CurrentState);

		// PlayerFell takes the distance as a string; 120 is added to the Distance total, and the
		// mission page opens with revive still allowed.
		game.PlayerFell("120");
		Host.Run(0.5f);
		Assert.Equal("Mission", Showing());
		Assert.True(game.AllowRevive);
		Assert.Equal(120, statistics.GetStatistic(StatisticType.Distance, StatisticStoreType.Total));
		game.ReviveGame();
		Assert.Equal(1, statistics.GetStatistic(StatisticType.RevivesUsed, StatisticStoreType.Current));
		Assert.Equal(GameStatus.State.Playing, game.CurrentState);

		// Falling with a null distance and ending the game with true turns revive off and leads to
		// the GameOver page.
		game.PlayerFell(null);
		game.EndGame(true);
		Host.Run(0.5f);
		Assert.False(game.AllowRevive);
		Assert.Equal("GameOver", Showing());
		// A restart counts as a second game played; exiting goes back to the menu state with the
		// Main page showing.
		game.RestartGame();
		Host.Run(0.5f);
		Assert.Equal(GameStatus.State.Playing, game.CurrentState);
		Assert.Equal(2, statistics.GetStatistic(StatisticType.GamePlayed, StatisticStoreType.Total));
		game.ExitGame();
		Host.Run(0.5f);
		Assert.Equal("Main", Showing());
		Assert.Equal(GameStatus.State.Menu, game.CurrentState);
	}
}
