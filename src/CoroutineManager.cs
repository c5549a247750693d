using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace ZensaLor {
	
	/// <summary>
	/// Runs coroutines for any owner: on the main thread through the owner when it is an active
	/// MonoBehaviour, else through a persistent runner object, or to completion on a background thread.
	/// </summary>
	public static class CoroutineManager {
		
		public enum ThreadType {
			Main,
			Background
		}
		
		private class CoroutineRunner : MonoBehaviour {
		}
		
		[ThreadStatic]
		private static bool _isBackgroundThread;
		private static CoroutineRunner _runner;
		
		public static bool IsInBackgroundThread {
			get { return _isBackgroundThread; }
		}
		
		/// <summary>
		/// Creates the runner object if it is missing; does nothing on a background thread.
		/// </summary>
		public static void Initialize() {
			if(_isBackgroundThread || _runner != null) {
				return;
			}
			GameObject gameObject = new GameObject("CoroutineManager");
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			_runner = gameObject.AddComponent<CoroutineRunner>();
		}
		
		public static void StartCoroutine(object owner, ThreadType threadType, IEnumerator routine) {
			if(threadType == ThreadType.Background) {
				Thread thread = new Thread(() => {
					_isBackgroundThread = true;
					RunToCompletion(routine);
				});
				thread.IsBackground = true;
				thread.Name = owner.GetType().Name;
				thread.Start();
				return;
			}
			
			MonoBehaviour behaviour = owner as MonoBehaviour;
			if(behaviour != null && behaviour.gameObject.activeInHierarchy) {
				behaviour.StartCoroutine(routine);
			} else {
				Initialize();
				_runner.StartCoroutine(routine);
			}
		}
		
		/// <summary>
		/// Off the main thread there are no frames: every yield continues at once.
		/// </summary>
		private static void RunToCompletion(IEnumerator routine) {
			while(routine.MoveNext()) {
				IEnumerator nested = routine.Current as IEnumerator;
				if(nested != null) {
					RunToCompletion(nested);
				}
			}
		}
	}
}
