// Stand-in for the Unity engine (UnityEngine): the base of every engine object, with creation, copying, finding and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		private string objectName = "";

		public HideFlags hideFlags;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				Engine.ScheduleDestroy(obj, Time.time + t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
			{
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				// Unity lets only a root object, or a component on one, survive scene loads, and
				// warns otherwise. This stub instead moves the topmost root of the object's
				// hierarchy, with all its children, into the DontDestroyOnLoad scene.
				go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.dontDestroyScene);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (!(original is GameObject) && !(original is Component))
			{
				Object plain = (Object)Activator.CreateInstance(original.GetType(), true);
				Cloner.CopyFields(original, plain, new Dictionary<object, object>());
				plain.name = original.name + "(Clone)";
				return plain;
			}
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = Cloner.CloneHierarchy(source, parent);
			if (original is Component)
			{
				int index = source.components.IndexOf((Component)original);
				return copy.components[index];
			}
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in Engine.ActiveObjects())
			{
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			return result.ToArray();
		}
	}

	/// <summary>
	/// Instantiate's copy: components are copied field by field, and references that point inside
	/// the copied hierarchy (also delegates bound to its components) are pointed at the copy.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject CloneHierarchy(GameObject source, Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<GameObject> sources = new List<GameObject>();
			GameObject copy = CreateCopies(source, map, sources);
			copy.name = source.name + "(Clone)";
			foreach (GameObject original in sources)
			{
				for (int i = 0; i < original.components.Count; i++)
				{
					CopyFields(original.components[i], ((GameObject)map[original]).components[i], map);
				}
			}
			Engine.PlaceNew(copy, parent);
			return copy;
		}

		private static GameObject CreateCopies(GameObject source, Dictionary<object, object> map, List<GameObject> sources)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform, true);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			sources.Add(source);
			map[source.transform] = copy.transform;
			for (int i = 1; i < source.components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
				c.gameObjectValue = copy;
				copy.components.Add(c);
				map[source.components[i]] = c;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CreateCopies(child.gameObject, map, sources);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in type.GetFields(FIELDS))
				{
					if (field.IsNotSerialized || field.IsLiteral || field.IsInitOnly && !engineType)
					{
						continue;
					}
					if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					field.SetValue(to, CopyValue(field.GetValue(from), map));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType && value.GetType().IsPrimitive || value is Enum)
			{
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			// Unity's serializer leaves plain C# delegate fields out, so in a Unity clone they are
			// null. Here the delegate is copied, and it is rebound to the copy when its target is
			// an object inside the cloned hierarchy.
			if (value is Delegate)
			{
				Delegate d = (Delegate)value;
				if (d.Target != null && map.TryGetValue(d.Target, out mapped))
				{
					return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
				}
				return value;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (type.IsSerializable || type.Assembly == typeof(Object).Assembly)
			{
				object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
