using System;
using System.Collections;
using UnityEngine;

namespace ZensaLor {
	
	/// <summary>
	/// Null-safe calls of actions, and calls deferred by time or frame for any caller object.
	/// </summary>
	public static class ActionUtils {
		
		#region Try Call
		
		public static void TryCall(this Action action) {
			if(action != null) {
				action();
			}
		}
		
		public static void TryCall<T>(this Action<T> action, T arg) {
			if(action != null) {
				action(arg);
			}
		}
		
		public static void TryCall<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2) {
			if(action != null) {
				action(arg1, arg2);
			}
		}
		
		#endregion
		
		#region Deferred Calls
		
		/// <summary>
		/// Calls the action once the delay has passed in real time, so a paused time scale does not hold it.
		/// </summary>
		public static void CallDelayed(this object caller, float delay, Action action) {
			CoroutineManager.StartCoroutine(caller, CoroutineManager.ThreadType.Main, CallDelayedCoroutine(delay, action));
		}
		
		public static void CallNextFrame(this object caller, Action action) {
			CoroutineManager.StartCoroutine(caller, CoroutineManager.ThreadType.Main, CallAfterCoroutine(null, action));
		}
		
		public static void CallAfterFixedUpdate(this object caller, Action action) {
			CoroutineManager.StartCoroutine(caller, CoroutineManager.ThreadType.Main, CallAfterCoroutine(new WaitForFixedUpdate(), action));
		}
		
		private static IEnumerator CallDelayedCoroutine(float delay, Action action) {
			float callTime = Time.realtimeSinceStartup + delay;
			while(Time.realtimeSinceStartup < callTime) {
				yield return null;
			}
			action.TryCall();
		}
		
		private static IEnumerator CallAfterCoroutine(object yieldInstruction, Action action) {
			yield return yieldInstruction;
			action.TryCall();
		}
		
		#endregion
	}
}
