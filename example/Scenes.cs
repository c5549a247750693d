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
		var row = new GameObject("Row");
		for(int i = 0; i < 3; i++) new GameObject("Item" + i).transform.parent = row.transform;
		row.AddComponent<AusoSortChildren>().gap = new Vector3(10, 0, 0);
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
