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

	/// <summary>Scene 1: the menus, the game's status and level, input and the frame rate label.</summary>
	public static void BuildMain()
	{
		MenuPageManager menus = Menus("Main");
		UIRoot root = menus.transform.parent.GetComponent<UIRoot>();
		Scene.Add<FPS>("FPS", null, root.transform);
		menus.gameObject.SetActive(true);
		Scene.Add<GameStatus>("GameStatus");
		Scene.Add<LevelGenerator>("LevelGenerator");
		Scene.Add<TutorialController>("TutorialController");
		Scene.Add<GodModeGestureInput>("SwipeInput");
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
