// The scenes the editor would have built, as the start builds them with the scene stand-in.
using System;
using System.Linq;
using Stubs;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.AddScene("Splash", BuildSplash);
	}

	private static void BuildSplash()
	{
		GameObject settingsUpdate = Scene.Prefab<SettingsUpdateManager>("SettingsUpdateManager").gameObject;
		Scene.Add<MultiLevelGameObjectManager>("SkynetPrefabLoader", m => m._gameObjectPrefabs = new[] { settingsUpdate });
		Scene.Add<CheckFirstTimeInstall>("CheckFirstTimeInstall");
		Scene.Add<SwipeInput>("SwipeInput");
	}

	/// <summary>The names of the active objects at the top of the scene.</summary>
	public static void PrintScreen()
	{
		foreach(GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(go => go.transform.parent == null))
		{
			Console.WriteLine("  [" + go.name + "]");
		}
	}
}
