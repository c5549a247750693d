/*
 * Tests the framework helpers on the simulated host: logging, the profiler, prefabs that persist
 * across scenes, the first-install report, the notifier number, swipes, object tags and the remote
 * settings update. Private statics are reset through SetStatic so that each check starts from a
 * known state. The network tests point Host.HttpProxy at a LoopbackResponder, which answers the
 * requests and records them for inspection.
 */
using System;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class FrameworkTests : HostTest
{
	[Fact]
	public void LogLinesReachTheDeviceLogByLevelAndClass()
	{
		// A Debug line gets the I/Unity prefix and the class name, and its message is formatted
		// with the arguments.
		Log.Debug(this, "hello {0}", 1);
		Assert.True(Logged("I/Unity: FrameworkTests: hello 1"));

		// At Warning level, Debug lines are dropped; W and E mark warnings and errors.
		SetStatic(typeof(Log), "_currentLogLevel", LogLevel.Warning);
		Log.Debug(this, "below the level");
		Log.Warning(this, "at the level");
		Assert.False(Logged("below the level"));
		Assert.True(Logged("W/Unity: FrameworkTests: at the level"));

		// A muted class loses its warnings but not its errors; the finally block restores the
		// empty list that other tests expect.
		SkynetConfiguration.LOG_MUTED_CLASS_TYPES = new[] { typeof(FrameworkTests) };
		try
		{
			Log.Warning(this, "muted warning");
			Log.Error(this, "unmuted error");
		}
		finally { SkynetConfiguration.LOG_MUTED_CLASS_TYPES = new Type[0]; }
		Assert.False(Logged("muted warning"));
		Assert.True(Logged("E/Unity: FrameworkTests: unmuted error"));

		SetStatic(typeof(Log), "_currentLogLevel", LogLevel.Disabled);
		Log.Error(this, "disabled error");
		Assert.False(Logged("disabled error"));
	}

	[Fact]
	public void LogHandlersWriteToTheEditorConsoleOrOnlyToAnAndroidDevice()
	{
		// In the editor the handler prints through Debug, hence the Warning: prefix; on iPhone
		// outside the editor it writes nothing at all.
		Application.isEditor = true;
		SetStatic(typeof(Log), "_iLogHandler", SkynetConfigurationAndroid.GetLogHandler());
		Log.Warning(this, "in the editor");
		Assert.Contains("Warning: FrameworkTests: in the editor", Host.Output);

		Application.isEditor = false;
		Application.platform = RuntimePlatform.IPhonePlayer;
		SetStatic(typeof(Log), "_iLogHandler", SkynetConfigurationAndroid.GetLogHandler());
		Log.Error(this, "not on android");
		Assert.False(Logged("not on android"));
	}

	[Fact]
	public void ProfilerLogsTheTimeOfAStartedAndStoppedEvent()
	{
		// Only the half second between start and stop counts, printed with three decimals; a stop
		// without a start is left out of the results.
		SkynetProfiler.StartTimer(this, "Load");
		Host.Run(0.5f);
		SkynetProfiler.StopTimer(this, "Load");
		Host.Run(1f);
		SkynetProfiler.StopTimer(this, "NeverStarted");
		SkynetProfiler.LogResults();
		Assert.True(Logged("FrameworkTests.Load: 0.500"));
		Assert.False(Logged("NeverStarted"));
	}

	[Fact]
	public void MultiLevelManagerCreatesItsPrefabsOnceAndTheyOutliveSceneLoads()
	{
		// Both scenes build the same loader. After the second load exactly one loader and one
		// prefab instance remain, the instance is parented under the loader, and the duplicate is
		// logged.
		GameObject prefab = Host.Prefab("PersistentPrefab", typeof(SettingsUpdateManager));
		Action build = () => Scene.Add<MultiLevelGameObjectManager>("PrefabLoader", m => m._gameObjectPrefabs = new[] { prefab });
		Host.AddScene("First", build);
		Host.AddScene("Second", build);
		Host.LoadScene(0);
		Host.Frame();
		Host.LoadScene(1);
		Host.Frame();

		GameObject[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().ToArray();
		GameObject loader = Assert.Single(all, go => go.name == "PrefabLoader");
		GameObject instance = Assert.Single(all, go => go.name == "PersistentPrefab");
		Assert.Same(loader.transform, instance.transform.parent);
		Assert.True(Logged("already exists from a previous scene"));
	}

	[Fact]
	public void FirstInstallIsReportedUntilTheServerAcceptsIt()
	{
		// Through a failing proxy only the HTTPS CONNECT is seen and nothing is stored; the
		// checker then compares equal to null, as a destroyed Unity object does.
		using(var failing = new LoopbackResponder(500, "down"))
		{
			Host.HttpProxy = failing.Url;
			var check = Scene.Add<CheckFirstTimeInstall>("Check");
			Host.Frames(3);
			Assert.Equal("CONNECT dataapi.example:443 HTTP/1.1", Assert.Single(failing.Requests));
			Assert.False(PlayerPrefs.HasKey("FirstInstallCheck"));
			Assert.True(check == null);
		}
		// This responder answers for dataapi.example with a certificate the host is told to trust,
		// so the check succeeds and FirstInstallCheck becomes 1.
		using(var accepting = new LoopbackResponder(200, "ok", "dataapi.example"))
		{
			Host.HttpProxy = accepting.Url;
			Host.TrustedCertificate = accepting.Certificate;
			Scene.Add<CheckFirstTimeInstall>("Check");
			Host.Frames(3);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstInstallCheck"));

			// A later checker still sends a request, a GET for appinfo with appid 1, as the
			// responder's second one, and then removes itself.
			var again = Scene.Add<CheckFirstTimeInstall>("Check");
			Host.Frames(3);
			Assert.Equal(2, accepting.Requests.Count);
			Assert.StartsWith("GET /data_api/appinfo.php?appid=1&", accepting.Requests[1]);
			Assert.True(again == null);
		}
	}

	[Fact]
	public void MoreGamesNotifierNumberStaysHiddenForTheConfiguredDays()
	{
		// The flag is cleared before each read so that CanShowNotifierNumber reads the settings
		// again; a hide two days and a minute ago is already over, but a remote minimum of 3 days
		// hides the number again.
		SetStatic(typeof(MoreGamesNotifierNumber), "_hasCheckedSettings", false);
		Assert.True(MoreGamesNotifierNumber.CanShowNotifierNumber);
		MoreGamesNotifierNumber.HideNotifierNumber();
		Assert.False(MoreGamesNotifierNumber.CanShowNotifierNumber);

		SettingsManager.SetInt("NOTIFIER_NUMBER_LAST_HIDE_DATE", EvlanixMath.GetUTCNowSeconds() - 2 * 24 * 3600 - 60);
		SetStatic(typeof(MoreGamesNotifierNumber), "_hasCheckedSettings", false);
		Assert.True(MoreGamesNotifierNumber.CanShowNotifierNumber);

		SettingsManager.SetRemoteSettings("{\"MORE_GAMES_NOTIFIER_NUMBER_MIN_HIDE_DAYS\": 3}");
		SetStatic(typeof(MoreGamesNotifierNumber), "_hasCheckedSettings", false);
		Assert.False(MoreGamesNotifierNumber.CanShowNotifierNumber);
	}

	[Fact]
	public void SwipesRaiseTheirDirectionOncePastTheDistance()
	{
		var swipes = new System.Collections.Generic.List<SwipeDirection>();
		SwipeInput.OnSwipe = swipes.Add;
		var input = Scene.Add<SwipeInput>("Swipe");
		Host.Frame();
		Action<float, float, float, float> swipe = (x1, y1, x2, y2) => { Host.Swipe(x1, y1, x2, y2); Host.Frames(3); };

		// After the Right swipe, an extra Ended touch raises nothing more; later, a 60 px move
		// stays below the distance and also raises nothing.
		swipe(100, 100, 600, 120);
		Host.Touch(new Touch { phase = TouchPhase.Ended, position = new Vector2(1100, 120) });
		Host.Frame();
		swipe(300, 100, 300, 600);
		swipe(100, 100, 160, 100);
		swipe(600, 600, 100, 100);
		Assert.Equal(new[] { SwipeDirection.Right, SwipeDirection.Up, SwipeDirection.DiagonalDownLeft }, swipes);

		swipes.Clear();
		// With diagonals off, the larger axis decides: a move of (-500, 400) is Left and one of
		// (50, -500) is Down.
		input._diagonalSwipesEnabled = false;
		swipe(600, 100, 100, 500);
		swipe(100, 600, 150, 100);
		swipe(100, 100, 700, 120);
		swipe(100, 100, 120, 700);
		Assert.Equal(new[] { SwipeDirection.Left, SwipeDirection.Down, SwipeDirection.Right, SwipeDirection.Up }, swipes);
		SwipeInput.OnSwipe = null;
	}

	[Fact]
	public void TagsMapToObjectTagsCaseSensitively()
	{
		// Tags match exactly: lower-case player and Untagged both give None.
		var go = new GameObject("Tagged") { tag = "Player" };
		Assert.Equal(ObjectTag.Player, go.GetObjectTag());
		Assert.Equal(ObjectTag.Player, go.transform.GetObjectTag());
		Assert.Equal(ObjectTag.None, ObjectTagHelper.GetObjectTag("player"));
		Assert.Equal(ObjectTag.None, ObjectTagHelper.GetObjectTag("Untagged"));
	}

	[Fact]
	public void RemoteSettingsWinOverLocalOnesAfterAnUpdate()
	{
		SettingsManager.SetString("GREETING", "local");
		SettingsManager.SetInt("COUNT", 1);
		bool updated = false, notUpdated = false;
		SettingsUpdateManager.OnSettingsUpdated = () => updated = true;
		SettingsUpdateManager.OnSettingsNotUpdated = () => notUpdated = true;
		string firstId = SettingsManager.SettingUpdateId;
		using(var server = new LoopbackResponder(200, "{\"GREETING\": \"remote\", \"RATE\": 1.5, \"LIST\": [1]}"))
		{
			Host.HttpProxy = server.Url;
			Scene.Add<SettingsUpdateManager>("Settings");
			Host.Frames(3);
			Assert.StartsWith("GET http://settings.example/settings.json", Assert.Single(server.Requests));
		}
		// Remote values replace local ones with the same key and leave the others; non-string JSON
		// such as the array comes back as its raw text, and a new update id marks the success.
		Assert.True(updated);
		Assert.NotEqual(firstId, SettingsManager.SettingUpdateId);
		Assert.Equal("remote", SettingsManager.GetString("GREETING"));
		Assert.Equal(1, SettingsManager.GetInt("COUNT"));
		Assert.Equal(1.5f, SettingsManager.GetFloat("RATE"));
		Assert.Equal("[1]", SettingsManager.GetString("LIST"));

		// An unreachable proxy makes the update fail: OnSettingsNotUpdated runs and the update id
		// stays the same.
		Host.HttpProxy = "http://127.0.0.1:9";
		string secondId = SettingsManager.SettingUpdateId;
		Scene.Add<SettingsUpdateManager>("Settings");
		Host.Frames(3);
		Assert.True(notUpdated);
		Assert.Equal(secondId, SettingsManager.SettingUpdateId);
		SettingsUpdateManager.OnSettingsUpdated = SettingsUpdateManager.OnSettingsNotUpdated = null;
	}
}
