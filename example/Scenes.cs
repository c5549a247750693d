// The scenes the editor would have built, as the start builds them with the scene stand-in; the
// tests build their objects with the same methods.
using System;
using System.Linq;
using Stubs;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.AddScene("Splash", BuildSplash);
		Host.AddScene("Main", BuildMain);
	}

	/// <summary>Scene 0: the splash, the main level loader and the manager prefab loader it turns on.</summary>
	public static void BuildSplash()
	{
		SkynetMultiLevelGameObjectManager loader = Scene.Add<SkynetMultiLevelGameObjectManager>("SkynetPrefabLoader_Main", m => m._gameObjectPrefabs = ManagerPrefabs(), null, false);
		Scene.Add<MainLevelLoader>("MainLevelLoader", m => m._skynetPrefabLoader_Main = loader);
		Scene.Add<SplashScreenManager>("Splash");
		Scene.Add<CheckFirstTimeInstall>("CheckFirstTimeInstall");
	}

	/// <summary>Scene 1: the menus with every page and the toolbar, the game's status and level, input and the frame rate label.</summary>
	public static void BuildMain()
	{
		MenuPageManager menus = Menus("Main");
		Transform root = menus.transform.parent;
		AddPages(menus.transform);
		menus._toolbars = new[] { Scene.Add<MenuPageCurrencyBalance>("Toolbar", null, root).gameObject };
		Scene.Add<FPS>("FPS", null, root);
		Scene.Add<AtlasReferenceMap>("AtlasReferenceMap", map => map._atlasPairs = new[] { new AtlasReferenceMap.AtlasPair {
			_name = "Game", _textureAtlasReference = Scene.Add<UIAtlas>("AtlasGame", null, root), _textureAtlasNameSD = "AtlasGame_SD", _textureAtlasNameHD = "AtlasGame_HD",
			_fontAtlasReference = Scene.Add<UIFont>("FontGame", null, root), _fontAtlasNameSD = "FontGame_SD", _fontAtlasNameHD = "FontGame_HD" } }, root);
		menus.gameObject.SetActive(true);
		Scene.Add<GameStatus>("GameStatus");
		Scene.Add<LevelGenerator>("LevelGenerator");
		Scene.Add<TutorialController>("TutorialController");
		Scene.Add<GodModeGestureInput>("SwipeInput");
	}

	/// <summary>Every menu page under the menu manager.</summary>
	public static void AddPages(Transform menus)
	{
		Scene.Add<MenuPageMain>("Main", page =>
		{
			Scene.Fill(page);
			Scene.Add<UILabel>("notifierNumberLabel", null, page._notifierNumberSprite.transform);
			page._buttonOpenClose.AddComponent<BoxCollider>();
			page._musicTrackName = "MenuMusic";
			foreach(MenuPageMain.TweenConfigParameters tween in new[] { page._panelCloseTween, page._buttonOpenCloseAppearTopTween, page._buttonOpenCloseAppearBottomTween, page._buttonOpenCloseHintStartTween, page._buttonOpenCloseHintEndTween })
			{
				tween.duration = 0.25f;
				tween.easeType = GoEaseType.QuadOut;
			}
		}, menus);
		MenuPageMainSetup setup = Scene.Add<MenuPageMainSetup>("MatchSetupDialog", page => page._iconMaxDimensions = new Vector2(96, 96), menus);
		Scene.Add<MenuPageMainTester>("Tester", page => page._panelSetup = setup, menus);
		Scene.Add<MenuPageScrollMission>("Mission", page =>
		{
			Scene.Fill(page);
			Button(page._buttonNextHardware, page.gameObject, "ButtonNext_Click");
			page._missionRewardItemIconMaxDimensions = new Vector2(112, 112);
		}, menus);
		Scene.Add<MenuPageScrollPaused>("Paused", page => page._tabs = new[] { Tab(page, "Missions"), Tab(page, "Help") }, menus);
		Scene.Add<MenuPageScrollStore>("Store", page => page._tabs = new[] { Tab(page, "Items"), Tab(page, "StoreProducts"), Tab(page, "Free") }, menus);
		Scene.Add<MenuPageScrollStoreMini>("StoreMini", page =>
		{
			page._tabs = new[] { Tab(page, "Items") };
			page.fixedPositionContainer = Scene.Add<CommonFixedPositionContainer>("FixedPositions", container =>
				container.positions = Enumerable.Range(0, 9).Select(i => new Vector3(0, -110 * i, 0)).ToArray(), page.transform, false);
		}, menus);
		Scene.Add<MenuPageGameOver>("GameOver", null, menus);
		Scene.Add<MenuPage>("Credits", null, menus);
	}

	/// <summary>A tab with its content object and a button that changes to it.</summary>
	public static MenuPageScrollableTabbed.TabConfiguration Tab(MenuPageScrollableTabbed page, string name)
	{
		var content = new GameObject(name + "Content");
		content.transform.parent = page.transform;
		MenuPageButtonColored button = Scene.Add<MenuPageButtonColored>(name + "Tab", b => Button(b, page.gameObject, "ChangeTab"), page.transform);
		button.Context = name;
		return new MenuPageScrollableTabbed.TabConfiguration { _name = name, _content = content, _button = button };
	}

	#region Managers

	/// <summary>The game's manager prefabs, in the order they are created.</summary>
	public static GameObject[] ManagerPrefabs()
	{
		return new[]
		{
			Scene.Prefab<SettingsUpdateManager>("SettingsUpdateManager").gameObject,
			Scene.Prefab<LocalizationManager>("LocalizationManager").gameObject,
			Scene.Prefab<PurchaseManager>("PurchaseManager").gameObject,
			Scene.Prefab<AdvertisingManager>("AdvertisingManager").gameObject,
			Scene.Prefab<StatisticsManager>("StatisticsManager").gameObject,
			Scene.Prefab<MissionManager>("MissionManager").gameObject,
			Scene.Prefab<PerformanceManager>("PerformanceManager").gameObject,
		};
	}

	/// <summary>The managers created at once, as the prefab loader creates them.</summary>
	public static void AddManagers()
	{
		foreach(GameObject prefab in ManagerPrefabs())
		{
			GameObject manager = (GameObject)UnityEngine.Object.Instantiate(prefab);
			manager.name = prefab.name;
		}
	}

	#endregion

	#region UI

	/// <summary>The UI root holding the menu manager (inactive until its pages are added) and the message box.</summary>
	public static MenuPageManager Menus(string startMenuName)
	{
		UIRoot root = Scene.Add<UIRoot>("UI Root");
		MenuPageManager menus = Scene.Add<MenuPageManager>("Menus", m => m._startMenuName = startMenuName, root.transform, false);
		Scene.Add<MessageBox>("MessageBox", box =>
		{
			Scene.Fill(box);
			Button(box._buttonOk, box.gameObject, "ButtonOk_Click");
			Button(box._buttonYes, box.gameObject, "ButtonYes_Click");
			Button(box._buttonNo, box.gameObject, "ButtonNo_Click");
		}, menus.transform);
		return menus;
	}

	public static void Button(MenuPageButtonColored button, GameObject target, string functionName)
	{
		button.EventTarget = target;
		button._functionName = functionName;
	}

	#endregion

	/// <summary>The text of the active labels, each under its object's name.</summary>
	public static void PrintScreen()
	{
		foreach(UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.text.Length > 0))
		{
			Console.WriteLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
		}
	}
}
