// The host driver: stands in for the Unity player loop. A simulated clock with a fixed frame step (no
// wall-clock time, so runs repeat exactly), frames that call Unity's lifecycle messages in Unity's
// order, coroutines, the scene list, touches, app pause and resume, and a reset for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stubs
{
	public static class Host
	{
		public static float FrameStep = 0.02f;
		/// <summary>Frames an asynchronous scene load takes, its progress rising to 0.9 before the scene loads.</summary>
		public static int SceneLoadFrames = 10;
		public static string PlayerPrefsPath;
		public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string HttpProxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
		/// <summary>A certificate the device trusts besides the system's, as a test's server presents.</summary>
		public static System.Security.Cryptography.X509Certificates.X509Certificate2 TrustedCertificate;
		public static bool Echo = true;
		public static bool QuitRequested;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Output = new List<string>();
		public static readonly List<string> SceneNames = new List<string>();
		public static int LoadedLevel { get; private set; } = -1;
		internal static (int index, AsyncOperation operation)? PendingLoad;
		internal static bool BuildingPrefab, Cloning;

		private static readonly List<Action> _sceneBuilders = new List<Action>();
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _toDestroy = new List<Object>();
		private static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
		private static readonly Queue<Action> _mainThread = new Queue<Action>();

		#region Objects

		internal static void Register(GameObject gameObject) { _objects.Add(gameObject); }

		/// <summary>A prefab: an object outside the scene whose components get no lifecycle calls until it is instantiated.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			bool building = BuildingPrefab;
			BuildingPrefab = true;
			try { return new GameObject(name, components); }
			finally { BuildingPrefab = building; }
		}

		internal static void MarkPrefab(GameObject gameObject)
		{
			gameObject._isPrefab = true;
			foreach(Transform child in gameObject.transform) MarkPrefab(child.gameObject);
		}

		/// <summary>Objects in the scene (never prefabs), active ones only unless asked.</summary>
		internal static Object[] FindObjects(Type type, bool includeInactive)
		{
			var gameObjects = _objects.Where(go => !go._destroyed && !go._isPrefab && (includeInactive || go.activeInHierarchy)).ToList();
			if(typeof(GameObject).IsAssignableFrom(type)) return gameObjects.ToArray();
			return gameObjects.SelectMany(go => go._components).Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();
		}

		private static IEnumerable<GameObject> Subtree(GameObject root, bool activeOnly)
		{
			yield return root;
			foreach(Transform child in root.transform)
			{
				if(activeOnly && !child.gameObject._activeSelf) continue;
				foreach(GameObject go in Subtree(child.gameObject, activeOnly)) yield return go;
			}
		}

		internal static void Awaken(Component component)
		{
			if(component._awoken || !(component is MonoBehaviour behaviour)) return;
			component._awoken = true;
			Messages.Send(component, "Awake");
			if(behaviour.enabled && !component._destroyed && component.gameObject.activeInHierarchy && !component._onEnableCalled)
			{
				component._onEnableCalled = true;
				Messages.Send(component, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject gameObject, bool becameActive)
		{
			if(gameObject._isPrefab || Cloning) return;
			foreach(Component component in Subtree(gameObject, true).SelectMany(go => go._components).ToList())
			{
				if(!(component is MonoBehaviour behaviour) || component._destroyed) continue;
				if(becameActive)
				{
					if(!component._awoken) Awaken(component);
					else if(behaviour.enabled && !component._onEnableCalled)
					{
						component._onEnableCalled = true;
						Messages.Send(component, "OnEnable");
					}
				}
				else
				{
					StopCoroutines(behaviour);
					if(component._onEnableCalled)
					{
						component._onEnableCalled = false;
						Messages.Send(component, "OnDisable");
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if(!(behaviour is MonoBehaviour) || !behaviour._awoken || behaviour._destroyed || !behaviour.gameObject.activeInHierarchy) return;
			if(behaviour.enabled != behaviour._onEnableCalled)
			{
				behaviour._onEnableCalled = behaviour.enabled;
				Messages.Send(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if(!obj) return;
			if(!immediate)
			{
				if(!_toDestroy.Contains(obj)) _toDestroy.Add(obj);
				return;
			}
			var components = obj is GameObject gameObject ? Subtree(gameObject, false).SelectMany(go => go._components).ToList() : new List<Component> { (Component)obj };
			foreach(Component component in components)
			{
				if(component._destroyed) continue;
				if(component is MonoBehaviour behaviour)
				{
					StopCoroutines(behaviour);
					if(component._onEnableCalled)
					{
						component._onEnableCalled = false;
						Messages.Send(component, "OnDisable");
					}
					if(component._awoken) Messages.Send(component, "OnDestroy");
				}
				component._destroyed = true;
			}
			if(obj is GameObject root)
			{
				foreach(GameObject go in Subtree(root, false).ToList()) go._destroyed = true;
				root.transform.parent = null;
				_objects.RemoveAll(go => go._destroyed);
			}
			else if(obj is Component component && !(obj is Transform))
			{
				component.gameObject._components.Remove(component);
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { _owner = owner };
			coroutine._stack.Push(routine);
			Step(coroutine);
			if(!coroutine._done) _coroutines.Add(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach(Coroutine coroutine in _coroutines.Where(c => c._owner == (object)owner)) coroutine._stopped = true;
		}

		private static void Step(Coroutine coroutine)
		{
			coroutine._waitingOn = null;
			while(coroutine._stack.Count > 0)
			{
				IEnumerator top = coroutine._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch(Exception e)
				{
					Exception(e);
					coroutine._stack.Clear();
					break;
				}
				if(!moved)
				{
					coroutine._stack.Pop();
					continue;
				}
				object current = top.Current;
				if(current is IEnumerator nested)
				{
					coroutine._stack.Push(nested);
					continue;
				}
				if(current is WaitForSeconds wait) coroutine._waitUntil = Time._time + wait._seconds;
				coroutine._waitingOn = current;
				return;
			}
			coroutine._done = true;
		}

		private static bool IsReady(Coroutine coroutine)
		{
			switch(coroutine._waitingOn)
			{
				case WaitForSeconds _: return Time._time >= coroutine._waitUntil - 1e-6;
				case Coroutine other: return other._done || other._stopped;
				case AsyncOperation operation: return operation.isDone;
				// Waiting on a WWW blocks the whole frame until the download ends. In Unity the
				// download goes on in the background and the coroutine resumes in a later frame.
				case WWW www: www.Wait(); return true;
				default: return true;
			}
		}

		#endregion

		#region Frames

		/// <summary>Runs on the main thread at the start of the next frame; safe from any thread.</summary>
		public static void RunOnMainThread(Action action)
		{
			lock(_mainThread) _mainThread.Enqueue(action);
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = FrameStep * Time.timeScale;
			Time._time += Time.deltaTime;
			Time._realtime += FrameStep;
			Input._touches = _touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0];

			while(true)
			{
				Action action;
				lock(_mainThread)
				{
					if(_mainThread.Count == 0) break;
					action = _mainThread.Dequeue();
				}
				try
				{
					action();
				}
				catch(Exception e)
				{
					Exception(e);
				}
			}

			foreach(MonoBehaviour behaviour in Running())
			{
				if(!behaviour._started)
				{
					behaviour._started = true;
					Messages.Send(behaviour, "Start");
				}
			}
			// FixedUpdate runs exactly once a frame here, whatever Time.timeScale is. Unity runs
			// it once for each fixed step of scaled time that has passed, so it can run several
			// times in one frame and never while timeScale is 0.
			Broadcast("FixedUpdate", null, true);
			Broadcast("Update", null, true);
			foreach(Coroutine coroutine in _coroutines.ToList())
			{
				if(coroutine._stopped || !coroutine._owner || !coroutine._owner.gameObject.activeInHierarchy) coroutine._stopped = true;
				else if(IsReady(coroutine)) Step(coroutine);
			}
			_coroutines.RemoveAll(c => c._done || c._stopped);
			Broadcast("LateUpdate", null, true);

			foreach(Object obj in _toDestroy.ToList()) Destroy(obj, true);
			_toDestroy.Clear();

			if(PendingLoad != null)
			{
				var (index, operation) = PendingLoad.Value;
				operation.progress = Mathf.Min(0.9f, operation.progress + 0.9f / SceneLoadFrames);
				if(operation.progress >= 0.9f)
				{
					PendingLoad = null;
					LoadScene(index);
					operation.progress = 1f;
					operation.isDone = true;
				}
			}
		}

		public static void Frames(int count)
		{
			for(int i = 0; i < count; i++) Frame();
		}

		/// <summary>Runs frames for the given simulated seconds of real time.</summary>
		public static void Run(float seconds)
		{
			Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep)));
		}

		private static IEnumerable<MonoBehaviour> Running()
		{
			return _objects.Where(go => !go._isPrefab && !go._destroyed && go.activeInHierarchy).SelectMany(go => go._components).OfType<MonoBehaviour>()
				.Where(b => b._awoken && b.enabled && !b._destroyed).ToList();
		}

		private static void Broadcast(string message, object value, bool startedOnly)
		{
			foreach(MonoBehaviour behaviour in Running())
			{
				if((!startedOnly || behaviour._started) && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy && behaviour.enabled) Messages.Send(behaviour, message, value);
			}
		}

		#endregion

		#region Scenes, input, app state

		public static void AddScene(string name, Action build)
		{
			SceneNames.Add(name);
			_sceneBuilders.Add(build);
		}

		/// <summary>Loads a scene at once: objects not kept by DontDestroyOnLoad go, then the scene is built.</summary>
		public static void LoadScene(int index)
		{
			// The old objects go and the new scene is built inside this call. Unity's
			// SceneManager.LoadScene finishes loading in the next frame.
			foreach(GameObject go in _objects.Where(go => go.transform.parent == null && !go._dontDestroyOnLoad && !go._isPrefab && !go._destroyed).ToList()) Destroy(go, true);
			LoadedLevel = index;
			_sceneBuilders[index]();
			Broadcast("OnLevelWasLoaded", index, false);
		}

		internal static AsyncOperation LoadSceneAsync(int index)
		{
			if(index < 0 || index >= _sceneBuilders.Count)
			{
				Debug.LogError(string.Format("Level {0} couldn't be loaded because it has not been added to the build settings.", index));
				return null;
			}
			var operation = new AsyncOperation();
			PendingLoad = (index, operation);
			return operation;
		}

		/// <summary>Queues one frame of touches (one Touch a finger).</summary>
		public static void Touch(params Touch[] touches) { _touchFrames.Enqueue(touches); }

		/// <summary>Queues a one-finger swipe: Began, Moved, Ended over three frames.</summary>
		public static void Swipe(float x1, float y1, float x2, float y2)
		{
			Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(x1, y1), tapCount = 1 });
			Touch(new Touch { phase = TouchPhase.Moved, position = new Vector2(x2, y2), deltaPosition = new Vector2(x2 - x1, y2 - y1), tapCount = 1 });
			Touch(new Touch { phase = TouchPhase.Ended, position = new Vector2(x2, y2), tapCount = 1 });
		}

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused, false); }

		/// <summary>Exceptions thrown by the game's messages, coroutines and callbacks, logged as Unity logs them.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static void Exception(Exception exception)
		{
			Exceptions.Add(exception);
			Print("Exception: " + exception);
		}

		public static void Print(string line)
		{
			lock(Output) Output.Add(line);
			if(Echo) Console.WriteLine(line);
		}

		/// <summary>Everything goes: objects (destroyed as at the end of a scene), time, input, prefs, scenes.</summary>
		public static void Reset()
		{
			foreach(GameObject go in _objects.Where(go => go.transform.parent == null && !go._isPrefab && !go._destroyed).ToList()) Destroy(go, true);
			foreach(GameObject go in _objects)
			{
				go._destroyed = true;
				foreach(Component component in go._components) component._destroyed = true;
			}
			_objects.Clear();
			_coroutines.Clear();
			_toDestroy.Clear();
			_touchFrames.Clear();
			lock(_mainThread) _mainThread.Clear();
			_sceneBuilders.Clear();
			SceneNames.Clear();
			LoadedLevel = -1;
			PendingLoad = null;
			Time._time = Time._realtime = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1f;
			Input._touches = new Touch[0];
			PlayerPrefsPath = null;
			PlayerPrefs._values = null;
			Resources.Clear();
			UnityEngine.Random.seed = 0;
			Application.platform = RuntimePlatform.Android;
			Application.isEditor = false;
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
			Debug.isDebugBuild = true;
			SetScreen(1280, 720, 320f);
			HttpProxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			TrustedCertificate = null;
			QuitRequested = false;
			Billing.Paid = false;
			OpenedUrls.Clear();
			Exceptions.Clear();
			lock(Output) Output.Clear();
		}

		#endregion
	}
}
