using System;
using System.Collections;
using System.Threading.Tasks;

namespace ZensaLor {
	
	public static class TaskExtensions {
		
		/// <summary>
		/// Runs the continuation on the main thread once the task is done.
		/// </summary>
		public static void ContinueWithInForeground<T>(this Task<T> task, Action<Task<T>> continuation) {
			CoroutineManager.StartCoroutine(task, CoroutineManager.ThreadType.Main, WaitForTask(task, continuation));
		}
		
		private static IEnumerator WaitForTask<T>(Task<T> task, Action<Task<T>> continuation) {
			while(!task.IsCompleted) {
				yield return null;
			}
			continuation(task);
		}
		
		/// <summary>
		/// Done without fault or cancel, and answered true.
		/// </summary>
		public static bool IsSuccessful(this Task<bool> task) {
			return task.Status == TaskStatus.RanToCompletion && task.Result;
		}
	}
}
