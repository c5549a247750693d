// Stand-in for Unity's UnityEngine object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, Collider): a plain version that lets the game's scripts run under
// Stubs.Host, which delivers the frames and lifecycle messages. No rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		private string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = a, bAlive = b;
			if(!aAlive || !bAlive) return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		public static void Destroy(Object obj) { Host.Destroy(obj, false); }

		/// <summary>
		/// The delay t is ignored, so the object goes at the end of the frame. Unity destroys it
		/// only after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { Host.Destroy(obj, false); }

		public static void DestroyImmediate(Object obj) { Host.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// On a child, this keeps the child's whole root hierarchy. Unity applies
			// DontDestroyOnLoad only to root objects and logs a warning for others.
			if(go) go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return Host.FindObjects(type, false); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isPrefab;
		internal bool _dontDestroyOnLoad;
		private string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_isPrefab = Host.BuildingPrefab;
			AddComponent(typeof(Transform));
			Host.Register(this);
			foreach(Type type in components) AddComponent(type);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)_components[0]; } }
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if(_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if(wasActive != activeInHierarchy) Host.ActiveChanged(this, !wasActive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component._gameObject = this;
			_components.Add(component);
			if(!_isPrefab && !Host.Cloning && activeInHierarchy) Host.Awaken(component);
			return component;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }

		public T[] GetComponents<T>() { return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if(!includeInactive && !activeInHierarchy) return found.ToArray();
			found.AddRange(GetComponents<T>());
			foreach(Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach(Component component in _components.ToArray())
			{
				if(component is MonoBehaviour) received |= Messages.Send(component, methodName, value);
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
			}
		}

		/// <summary>The first active object with the name, or at the path of names below an object (a/b/c).</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach(Transform start in Host.FindObjects(typeof(Transform), false).Cast<Transform>().Where(t => t.name == path[0]))
			{
				Transform found = path.Length == 1 ? start : start.Find(string.Join("/", path.Skip(1)));
				if(found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _started, _onEnableCalled;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public Collider collider { get { return _gameObject.collider; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

		/// <summary>The component on this object or the nearest parent that has one.</summary>
		public T GetComponentInParent<T>()
		{
			for(Transform current = transform; current != null; current = current.parent)
			{
				T found = current.GetComponent<T>();
				if(found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if(_enabled == value) return;
				_enabled = value;
				Host.EnabledChanged(this);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Host.StopCoroutines(this); }
	}

	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }
		public int childCount { get { return _children.Count; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if(_parent == value) return;
				bool wasActive = gameObject.activeInHierarchy;
				if(_parent != null) _parent._children.Remove(this);
				// Only local values are stored, so a new parent keeps localPosition as it was and
				// the world position moves with the parent. Unity keeps the world position and
				// changes localPosition instead.
				_parent = value;
				if(value != null)
				{
					value._children.Add(this);
					if(value.gameObject._isPrefab) Host.MarkPrefab(gameObject);
				}
				if(wasActive != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !wasActive);
			}
		}

		public Transform GetChild(int index) { return _children[index]; }

		public Transform Find(string name)
		{
			Transform current = this;
			foreach(string part in name.Split('/'))
			{
				current = current._children.FirstOrDefault(c => c.name == part);
				if(current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>
	/// Finds and calls Unity's message methods (any visibility, inherited included) by name, with the
	/// value as the first argument and the defaults of any further optional parameters.
	/// </summary>
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo Find(Type type, string name)
		{
			lock(_cache)
			{
				if(_cache.TryGetValue((type, name), out MethodInfo method)) return method;
				for(Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= 1)
						.OrderBy(m => m.GetParameters().Length > 1).ThenByDescending(m => m.GetParameters().Length).FirstOrDefault();
				}
				return _cache[(type, name)] = method;
			}
		}

		public static bool Send(object target, string name, object value = null)
		{
			MethodInfo method = Find(target.GetType(), name);
			if(method == null) return false;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? null : parameters.Select((p, i) => i == 0 && (value != null || !p.IsOptional) ? Convert(value, p.ParameterType) : p.DefaultValue).ToArray();
			object result;
			try
			{
				result = method.Invoke(target, args);
			}
			catch(TargetInvocationException e)
			{
				// As in Unity, an exception in a message is logged and the frame goes on.
				Host.Exception(e.InnerException);
				return true;
			}
			if(result is IEnumerator routine && target is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
			return true;
		}

		private static object Convert(object value, Type type)
		{
			if(value == null || type.IsInstanceOfType(value)) return value;
			if(type.IsEnum) return Enum.Parse(type, value.ToString(), true);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
