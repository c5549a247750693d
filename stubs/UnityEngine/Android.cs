// Stand-in for Unity's Android JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable)
// and for the Java classes behind it. A Java class is a C# class marked [JavaClass("java.name")];
// Call/CallStatic/Get/GetStatic dispatch to its members by name. An unknown class throws, as on a
// device. Java calls back into the game with UnityPlayer.UnitySendMessage.
using System;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		private static int _nextHandle = 1;
		internal readonly Type _javaType;
		internal readonly object _java;
		private readonly IntPtr _handle = new IntPtr(_nextHandle++);

		public AndroidJavaObject(string className, params object[] args)
		{
			_javaType = JavaClass.Find(className);
			_java = Activator.CreateInstance(_javaType, args.Select(Unwrap).ToArray());
		}

		internal AndroidJavaObject(Type javaType, object java)
		{
			_javaType = javaType;
			_java = java;
		}

		public IntPtr GetRawObject() { return _handle; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }

		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, false, args)); }

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, true, args)); }

		public T GetStatic<T>(string fieldName) { return Wrap<T>(Member(fieldName, true)); }

		public void Dispose() { }

		public override string ToString() { return _javaType.GetCustomAttribute<JavaClass>().Name + "@" + _handle; }

		private object Invoke(string methodName, bool isStatic, object[] args)
		{
			MethodInfo method = _javaType.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if(method == null) throw new AndroidJavaException(string.Format("java.lang.NoSuchMethodError: {0}", methodName));
			try
			{
				return method.Invoke(isStatic ? null : _java, args.Select(Unwrap).ToArray());
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		private object Member(string name, bool isStatic)
		{
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo field = _javaType.GetField(name, flags);
			if(field != null) return field.GetValue(isStatic ? null : _java);
			PropertyInfo property = _javaType.GetProperty(name, flags);
			if(property != null) return property.GetValue(isStatic ? null : _java);
			throw new AndroidJavaException(string.Format("java.lang.NoSuchFieldError: {0}", name));
		}

		private static object Unwrap(object arg) { return arg is AndroidJavaObject o ? o._java : arg; }

		private static T Wrap<T>(object value)
		{
			if(typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(value.GetType(), value);
			}
			return value == null ? default(T) : (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaClass.Find(className), null) { }
	}
}

namespace Stubs
{
	/// <summary>Marks a C# class as the stand-in for the named Java class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClass : Attribute
	{
		public JavaClass(string name) { Name = name; }

		public string Name { get; private set; }

		internal static Type Find(string name)
		{
			Type type = typeof(JavaClass).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<JavaClass>()?.Name == name);
			if(type == null) throw new UnityEngine.AndroidJavaException(string.Format("java.lang.ClassNotFoundException: {0}", name));
			return type;
		}
	}

	/// <summary>Stand-in for android.util.Log: prints "P/tag: message" to the console.</summary>
	[JavaClass("android.util.Log")]
	public static class AndroidLog
	{
		public static int i(string tag, string message) { return Print("I", tag, message); }
		public static int w(string tag, string message) { return Print("W", tag, message); }
		public static int e(string tag, string message) { return Print("E", tag, message); }

		private static int Print(string priority, string tag, string message)
		{
			Host.Print(string.Format("{0}/{1}: {2}", priority, tag, message));
			return message.Length;
		}
	}

	/// <summary>Stand-in for com.unity3d.player.UnityPlayer: the current activity and UnitySendMessage.</summary>
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public static class UnityPlayer
	{
		public static Activity currentActivity = new Activity();

		/// <summary>Delivered on the main thread's next frame, by GameObject name and method name.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			Host.RunOnMainThread(() =>
			{
				UnityEngine.GameObject target = UnityEngine.GameObject.Find(gameObjectName);
				if(target == null)
				{
					Host.Print(string.Format("UnitySendMessage: object {0} not found!", gameObjectName));
					return;
				}
				target.SendMessage(methodName, message);
			});
		}
	}

	/// <summary>Stand-in for android.app.Activity.</summary>
	[JavaClass("android.app.Activity")]
	public class Activity
	{
		/// <summary>The UI thread is the host's thread here, so the work runs at once.</summary>
		public void runOnUiThread(UnityEngine.AndroidJavaRunnable runnable) { runnable(); }
	}
}
