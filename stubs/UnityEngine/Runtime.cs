// Stand-in for Unity's UnityEngine runtime services (Time, Application, Screen, Input, PlayerPrefs,
// Resources, TextAsset, coroutine yield instructions, WWW, Debug, Social): plain versions driven by
// Stubs.Host. Time is simulated; WWW makes real HTTP requests through the host's proxy setting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Stubs;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _realtime;
		public static float realtimeSinceStartup { get { return (float)_realtime; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android, IPhonePlayer }

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		/// <summary>
		/// Settable here and starting as Android, unlike Unity, where platform and isEditor are
		/// read-only and report the player actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int loadedLevel { get { return Host.LoadedLevel; } }
		public static string loadedLevelName { get { return Host.LoadedLevel < 0 ? "" : Host.SceneNames[Host.LoadedLevel]; } }
		public static int levelCount { get { return Host.SceneNames.Count; } }

		/// <summary>Recorded by the host; the device would open a browser or the store.</summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Host.Print("OpenURL: " + url);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
			Host.Print("Application.Quit");
		}

		public static void LoadLevel(int index) { Host.LoadScene(index); }

		public static AsyncOperation LoadLevelAsync(int index) { return Host.LoadSceneAsync(index); }

		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadSceneAsync(Host.SceneNames.IndexOf(name)); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size and dpi are fixed at 1280x720 and 320 unless the host changes them, unlike
		/// Unity, which reports the real display.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static float dpi { get; internal set; } = 320f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal static Touch[] _touches = new Touch[0];
		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return _touches.ToArray(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}

	/// <summary>Kept in memory and, when Stubs.Host.PlayerPrefsPath is set, in that JSON file.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> _values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if(_values == null)
				{
					_values = new Dictionary<string, object>();
					if(Host.PlayerPrefsPath != null && File.Exists(Host.PlayerPrefsPath))
					{
						foreach(KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Host.PlayerPrefsPath)))
						{
							_values[pair.Key] = pair.Value.ValueKind == JsonValueKind.String ? pair.Value.GetString()
								: pair.Value.TryGetInt32(out int i) ? (object)i : (float)pair.Value.GetDouble();
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			if(Host.PlayerPrefsPath != null) File.WriteAllText(Host.PlayerPrefsPath, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
	}

	/// <summary>Reads the game's Resources folder (copied beside the build) through Stubs.Host.ResourcesPath.</summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if(_loaded.TryGetValue(key, out Object loaded) && loaded) return loaded;
			string directory = Path.GetDirectoryName(Path.Combine(Host.ResourcesPath, path));
			string file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			if(file == null) return null;
			Object asset;
			if(type == typeof(Object) || type == typeof(TextAsset))
			{
				// Any matched file, whatever its format, comes back as a TextAsset of its raw
				// bytes here, whereas Unity gives the imported asset of its real type.
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				// Missing art: a blank prefab holding the asked-for component.
				GameObject prefab = Host.Prefab(Path.GetFileName(path));
				asset = type == typeof(GameObject) ? (Object)prefab : prefab.AddComponent(type);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type);
			}
			asset.name = Path.GetFileName(path);
			return _loaded[key] = asset;
		}

		/// <summary>The scene's objects of the type, inactive ones included.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Host.FindObjects(type, true); }

		/// <summary>
		/// Does nothing in this stub, and the asset stays in the Load cache, unlike Unity, which
		/// unloads it from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }

		internal static void Clear() { _loaded.Clear(); }
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitingOn;
		internal double _waitUntil;
		internal bool _done, _stopped;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	/// <summary>
	/// Real HTTP through HttpClient (and file://). The request runs in the background; a coroutine
	/// yielding it, or a read of its results, waits for it so that runs repeat exactly.
	/// </summary>
	public class WWW : IDisposable
	{
		private readonly Task<(byte[] body, string error)> _request;

		public WWW(string url)
		{
			this.url = url;
			_request = Task.Run(() => Fetch(url));
		}

		public string url { get; private set; }
		public bool isDone { get { return _request.IsCompleted; } }
		/// <summary>
		/// Jumps straight from 0 to 1 here, unlike Unity's WWW, which reports download progress in
		/// between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { return _request.Result.body ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get { return _request.Result.error; } }

		internal void Wait() { ((Task)_request).Wait(); }

		/// <summary>
		/// Does nothing here, while Unity's Dispose also aborts a download still in progress.
		/// </summary>
		public void Dispose() { }

		private static async Task<(byte[], string)> Fetch(string url)
		{
			try
			{
				if(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(url).LocalPath;
					return File.Exists(path) ? (File.ReadAllBytes(path), null) : (null, "Couldn't open file " + path);
				}
				var handler = new HttpClientHandler { UseProxy = Host.HttpProxy != null, Proxy = Host.HttpProxy == null ? null : new WebProxy(Host.HttpProxy),
					ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => errors == SslPolicyErrors.None || errors == SslPolicyErrors.RemoteCertificateChainErrors && certificate.Equals(Host.TrustedCertificate) };
				using(var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
				{
					HttpResponseMessage response = await client.GetAsync(url);
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					return (body, response.IsSuccessStatusCode ? null : string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase));
				}
			}
			catch(Exception e)
			{
				return (null, e.GetBaseException().Message);
			}
		}
	}

	/// <summary>Writes to the console through Stubs.Host.Print.</summary>
	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = true;
		public static void Log(object message) { Host.Print(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Host.Print("Warning: " + message); }
		public static void LogError(object message) { Host.Print("Error: " + message); }
	}

	/// <summary>The platform's social sign-in and leaderboards: a plain stand-in that signs in the local user.</summary>
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ShowLeaderboardUI() { Host.Print("Social: leaderboard shown"); }

		public class LocalUser
		{
			public bool authenticated { get; internal set; }

			public void Authenticate(Action<bool> callback)
			{
				// Always succeeds here without any sign-in service, unlike Unity, whose result
				// depends on the platform's service; the callback still goes through
				// Host.RunOnMainThread.
				authenticated = true;
				Host.RunOnMainThread(() => callback(true));
			}
		}
	}
}

namespace UnityEngine
{
	/// <summary>Stand-in for a Unity material: only its main texture is kept.</summary>
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture { }
}
