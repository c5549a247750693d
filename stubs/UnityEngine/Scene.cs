// Stand-in for what Unity's scenes, prefabs and serializer do: Instantiate's deep copy of an object
// hierarchy (serialized fields copied, references inside the copy remapped), and a scene builder that
// fills a component's empty serialized fields as a scene or prefab would. Scenes themselves are not
// written: the start and the tests build their objects with Stubs.Scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stubs
{
	public static class Scene
	{
		/// <summary>
		/// An object with component T, set up by the caller, whose serialized fields left empty are
		/// then filled, made active (Awake and OnEnable run). A setup that needs the filled children
		/// calls Fill itself first.
		/// </summary>
		public static T Add<T>(string name, Action<T> setup = null, Transform parent = null, bool active = true) where T : Component
		{
			var go = new GameObject(name);
			go._activeSelf = false;
			var component = go.AddComponent<T>();
			setup?.Invoke(component);
			Fill(component, 0);
			go.transform.parent = parent;
			go.SetActive(active);
			return component;
		}

		/// <summary>A prefab holding component T, filled as Add fills it.</summary>
		public static T Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			bool building = Host.BuildingPrefab;
			Host.BuildingPrefab = true;
			try
			{
				var component = new GameObject(name).AddComponent<T>();
				setup?.Invoke(component);
				Fill(component, 0);
				return component;
			}
			finally { Host.BuildingPrefab = building; }
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(field.IsInitOnly || (field.Attributes & FieldAttributes.NotSerialized) != 0 || field.Name.Contains("k__BackingField")) continue;
					if(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) yield return field;
				}
			}
		}

		/// <summary>
		/// An empty array or list field gets an empty one and an empty serializable class field a new instance, as Unity's serializer gives. Each empty field of a component type gets a child object with that component, unless its own object has one (a prefab when
		/// the field's name says so), a GameObject or Transform field a blank child, a TextAsset field the file in
		/// Resources named as the field is (without its leading underscore).
		/// </summary>
		public static void Fill(Component component, int depth = 0)
		{
			if(depth > 3) return;
			foreach(FieldInfo field in SerializedFields(component.GetType()))
			{
				Type type = field.FieldType;
				if((type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) && field.GetValue(component) == null)
				{
					field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
					continue;
				}
				if(type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false) && field.GetValue(component) == null)
				{
					field.SetValue(component, Activator.CreateInstance(type, true));
					continue;
				}
				if(type.IsAbstract || type.IsInterface || field.GetValue(component) is Object existing && existing) continue;
				string childName = field.Name.TrimStart('_');
				bool isPrefab = field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
				if(type == typeof(TextAsset))
				{
					field.SetValue(component, Resources.Load(childName, typeof(TextAsset)));
				}
				else if(type == typeof(GameObject))
				{
					field.SetValue(component, isPrefab ? Host.Prefab(childName) : Child(component, childName));
				}
				else if(type == typeof(Transform))
				{
					field.SetValue(component, Child(component, childName).transform);
				}
				else if(typeof(Component).IsAssignableFrom(type))
				{
					Component own = isPrefab ? null : component.GetComponent(type);
					if(own != null)
					{
						field.SetValue(component, own);
						continue;
					}
					GameObject go = isPrefab ? Host.Prefab(childName) : Child(component, childName);
					Component child = go.GetComponent(type) ?? go.AddComponent(type);
					field.SetValue(component, child);
					Fill(child, depth + 1);
				}
			}
		}

		private static GameObject Child(Component parent, string name)
		{
			var go = new GameObject(name);
			go._activeSelf = false;
			go.transform.parent = parent.transform;
			go._activeSelf = true;
			return go;
		}
	}
}

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly HashSet<string> EngineFields = new HashSet<string> { "_gameObject", "_awoken", "_started", "_onEnableCalled", "_destroyed" };

		public static Object Clone(Object original)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool cloning = Host.Cloning;
			Host.Cloning = true;
			GameObject copy;
			try
			{
				copy = CopyHierarchy(root, null, map);
				foreach(KeyValuePair<Object, Object> pair in map.ToList())
				{
					if(pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
				}
			}
			finally { Host.Cloning = cloning; }
			copy.name = root.name + "(Clone)";
			if(copy.activeInHierarchy)
			{
				foreach(Component component in map.Values.OfType<Component>().ToList())
				{
					if(component.gameObject.activeInHierarchy) Host.Awaken(component);
				}
			}
			return map[original];
		}

		private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			Transform transform = copy.transform;
			map[source.transform] = transform;
			transform.parent = parent;
			transform.localPosition = source.transform.localPosition;
			transform.localScale = source.transform.localScale;
			transform.localEulerAngles = source.transform.localEulerAngles;
			foreach(Component component in source._components.Skip(1))
			{
				var clone = (Component)Activator.CreateInstance(component.GetType(), true);
				clone._gameObject = copy;
				copy._components.Add(clone);
				map[component] = clone;
			}
			foreach(Transform child in source.transform) CopyHierarchy(child.gameObject, transform, map);
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			IEnumerable<FieldInfo> fields = source is Component ? Stubs.Scene.SerializedFields(source.GetType()).Concat(EngineProperties(source.GetType()))
				: source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false));
			foreach(FieldInfo field in fields)
			{
				if(EngineFields.Contains(field.Name)) continue;
				field.SetValue(target, CopyValue(field.GetValue(source), map));
			}
		}

		private static IEnumerable<FieldInfo> EngineProperties(Type type)
		{
			// Behaviour.enabled and Collider.enabled are serialized too.
			for(Type t = type; t != null; t = t.BaseType)
			{
				if(t == typeof(Behaviour) || t == typeof(Collider))
				{
					foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return field;
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch(value)
			{
				case null: return null;
				case Object obj: return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
				case string _: return value;
				case Array array:
					var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for(int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
					return arrayCopy;
				case IList list when value.GetType().IsGenericType:
					var listCopy = (IList)Activator.CreateInstance(value.GetType());
					foreach(object item in list) listCopy.Add(CopyValue(item, map));
					return listCopy;
			}
			Type type = value.GetType();
			if(type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
