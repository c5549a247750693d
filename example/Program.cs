// The start: does Unity's part and no more. It registers the scenes the editor would have built,
// loads scene 0, runs frames, and reads one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using Stubs;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string settings = System.IO.Path.Combine(AppContext.BaseDirectory, "settings.json");
		for(int i = 0; i + 1 < args.Length; i += 2)
		{
			if(args[i] == "--prefs") Host.PlayerPrefsPath = args[i + 1];
			if(args[i] == "--settings") settings = System.IO.Path.GetFullPath(args[i + 1]);
		}
		// The settings file stands in for the settings server, and a loopback proxy keeps every
		// request for a host that the code names on this machine.
		PlayerPrefs.SetString("SETTINGS_URL", new Uri(settings).AbsoluteUri);
		Host.HttpProxy = Host.HttpProxy ?? "http://127.0.0.1:9";
		Scenes.Register();
		Host.LoadScene(0);
		Host.Frame();

		string line;
		while((line = Console.ReadLine()) != null && !Host.QuitRequested)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if(!Run(words)) break;
			}
			catch(Exception e)
			{
				Console.WriteLine("Exception: " + e);
				return 1;
			}
		}
		return 0;
	}

	private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	private static bool Run(string[] words)
	{
		switch(words[0])
		{
			case "wait":
				Host.Run(Number(words[1]));
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if(target == null) Console.WriteLine("No active object named " + words[1]);
				else target.SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null, SendMessageOptions.DontRequireReceiver);
				Host.Run(0.5f);
				break;
			case "swipe":
				Host.Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
				Host.Frames(3);
				break;
			case "pause":
				Host.Pause(true);
				Host.Frame();
				break;
			case "resume":
				Host.Pause(false);
				Host.Frame();
				break;
			case "screen":
				Scenes.PrintScreen();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + words[0] + " (wait, send, swipe, pause, resume, screen, quit)");
				break;
		}
		return true;
	}
}
