// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal SceneData sceneData;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, false)
		{
			Engine.PlaceNew(this, null);
		}

		internal GameObject(string name, bool rect, bool detached)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			t.gameObjectValue = this;
			components.Add(t);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Scene scene
		{
			get { return new Scene(sceneData); }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentValue)
				{
					if (!t.gameObject.activeSelfValue)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Whether the engine runs this object's scripts: active, alive and in a loaded scene.</summary>
		internal bool IsLive
		{
			get { return !destroyed && sceneData != null && !sceneData.building && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
			{
				return;
			}
			bool wasLive = IsLive;
			activeSelfValue = value;
			if (!wasLive && IsLive)
			{
				Engine.Activate(this);
			}
			else if (wasLive && !IsLive)
			{
				Engine.Deactivate(this);
			}
		}

		internal void MoveToScene(SceneData target)
		{
			if (sceneData != null)
			{
				sceneData.roots.Remove(this);
			}
			if (transform.parentValue == null && target != null)
			{
				target.roots.Add(this);
			}
			SetSceneRecursive(target);
		}

		internal void SetSceneRecursive(SceneData target)
		{
			sceneData = target;
			foreach (Transform child in transform.children)
			{
				child.gameObject.SetSceneRecursive(target);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			if (type == typeof(RectTransform))
			{
				return transform is RectTransform ? transform : Transform.ReplaceWithRect(this);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			if (IsLive)
			{
				Engine.Awaken(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					result.Add((T)(object)c);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		private void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			result.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children)
			{
				child.gameObject.CollectInChildren(result, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>Calls the method of that name, private ones too, on every script of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is Behaviour)
				{
					Engine.CallMessage(c, methodName, value);
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.ActiveObjects())
			{
				// Only whole names are compared here, so a path such as "Parent/Child" never
				// matches. In Unity, a slash in the name searches down the hierarchy by path.
				if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectValue;

		public GameObject gameObject
		{
			get { return gameObjectValue; }
		}

		public Transform transform
		{
			get { return gameObjectValue.transform; }
		}

		internal override string GetName()
		{
			return gameObjectValue.name;
		}

		internal override void SetName(string value)
		{
			gameObjectValue.name = value;
		}

		public T GetComponent<T>()
		{
			return gameObjectValue.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObjectValue.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return gameObjectValue.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObjectValue.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObjectValue.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enableCalled;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue)
				{
					return;
				}
				enabledValue = value;
				if (gameObjectValue != null && gameObjectValue.IsLive && awoken)
				{
					if (value)
					{
						Engine.Enable(this);
					}
					else
					{
						Engine.Disable(this);
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName);
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			return StartCoroutine((IEnumerator)method.Invoke(this, args));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = type.Name;
			return so;
		}
	}
}
