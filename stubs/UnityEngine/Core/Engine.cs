// Stand-in for the Unity engine (UnityEngine): the player loop that runs the scripts' messages, coroutines, invokes and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool done;
	}

	internal static class Engine
	{
		private const BindingFlags METHODS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		private static List<Invocation> invokes = new List<Invocation>();
		private static float fixedAccumulator;

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static void Reset()
		{
			coroutines.Clear();
			destroys.Clear();
			invokes.Clear();
			fixedAccumulator = 0f;
		}

		/// <summary>Every active object of the loaded scenes, parents before children.</summary>
		internal static List<GameObject> ActiveObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (SceneData scene in SceneManager.LiveScenes())
			{
				foreach (GameObject root in scene.roots.ToArray())
				{
					Collect(root, result);
				}
			}
			return result;
		}

		private static void Collect(GameObject go, List<GameObject> result)
		{
			if (go.destroyed || !go.activeSelfValue)
			{
				return;
			}
			result.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				Collect(child.gameObject, result);
			}
		}

		private static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (GameObject go in ActiveObjects())
			{
				foreach (Component c in go.components)
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && b.enabled && b.awoken)
					{
						result.Add(b);
					}
				}
			}
			return result;
		}

		/// <summary>A new object goes into the scene being built, else the active scene; it awakes when it is live.</summary>
		internal static void PlaceNew(GameObject go, Transform parent)
		{
			if (parent != null)
			{
				go.transform.parentValue = parent;
				parent.children.Add(go.transform);
				go.SetSceneRecursive(parent.gameObject.sceneData);
			}
			else
			{
				go.MoveToScene(SceneManager.buildingScene ?? SceneManager.activeScene);
			}
			if (go.IsLive)
			{
				Activate(go);
			}
		}

		/// <summary>Awake then OnEnable for each script of an object that has become live, then its children.</summary>
		internal static void Activate(GameObject go)
		{
			if (!go.IsLive)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour && !c.destroyed && go.IsLive)
				{
					Awaken((Behaviour)c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Activate(child.gameObject);
			}
		}

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				CallMessage(b, "Awake", null);
			}
			if (b.enabled && !b.enableCalled && b.gameObject.IsLive && !b.destroyed)
			{
				Enable(b);
			}
		}

		internal static void Enable(Behaviour b)
		{
			b.enableCalled = true;
			CallMessage(b, "OnEnable", null);
		}

		internal static void Disable(Behaviour b)
		{
			if (b.enableCalled)
			{
				b.enableCalled = false;
				CallMessage(b, "OnDisable", null);
			}
		}

		/// <summary>OnDisable for the scripts of an object that stopped being live, and its children; their coroutines end.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour)
				{
					Disable((Behaviour)c);
					if (c is MonoBehaviour)
					{
						StopCoroutines((MonoBehaviour)c, x => true);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelfValue)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(METHODS))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					{
						found = m;
						break;
					}
				}
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message method by name; an exception is logged and the frame goes on.</summary>
		internal static void CallMessage(Component target, string name, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null)
			{
				return;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			destroys.Add(new KeyValuePair<float, Object>(time, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
				if (go.transform.parentValue != null)
				{
					go.transform.parentValue.children.Remove(go.transform);
				}
				else if (go.sceneData != null)
				{
					go.sceneData.roots.Remove(go);
				}
			}
			else if (obj is Component && !(obj is Transform))
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			// A Transform passed on its own reaches only this line, so it is flagged destroyed but
			// stays on its object; Unity refuses to destroy a Transform and logs an error instead.
			obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Disable(b);
				if (b is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)b, x => true);
				}
				if (b.awoken)
				{
					CallMessage(b, "OnDestroy", null);
				}
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			if (!owner.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == (object)owner && which(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		private static void Step(Coroutine c)
		{
			c.waitingFor = null;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					c.stack.Clear();
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					c.stack.Push((IEnumerator)current);
					continue;
				}
				c.waitingFor = current;
				c.resumeFrame = Time.frameCount + 1;
				if (current is WaitForSeconds)
				{
					c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				}
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		private static bool Ready(Coroutine c, string phase)
		{
			object w = c.waitingFor;
			if (w is WaitForEndOfFrame)
			{
				return phase == "end";
			}
			if (w is WaitForFixedUpdate)
			{
				return phase == "fixed";
			}
			if (phase != "update")
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= c.resumeTime;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			return Time.frameCount >= c.resumeFrame;
		}

		private static void RunCoroutines(string phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.owner.gameObject.IsLive && Ready(c, phase))
				{
					Step(c);
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			Invocation i = new Invocation();
			i.target = target;
			i.method = method;
			i.time = Time.time + delay;
			invokes.Add(i);
		}

		private static void Call(string message)
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (!b.destroyed && b.enabled && b.gameObject.IsLive)
				{
					CallMessage(b, message, null);
				}
			}
		}

		/// <summary>One frame as the engine runs it.</summary>
		internal static void Frame(float delta)
		{
			Time.Advance(delta);
			SceneManager.ProcessOperations();
			foreach (Behaviour b in LiveBehaviours())
			{
				if (!b.started && !b.destroyed && b.gameObject.IsLive)
				{
					b.started = true;
					CallMessage(b, "Start", null);
				}
			}
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// Here every accumulated fixed step runs in the same frame with no ceiling. Unity caps
			// the time fed into this catch-up with Time.maximumDeltaTime, so a long frame gives
			// more FixedUpdate calls here than in Unity.
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics2D.Step();
				RunCoroutines("fixed");
			}
			Time.deltaTime = frameDelta;
			Call("Update");
			RunCoroutines("update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time >= i.time)
				{
					invokes.Remove(i);
					if (i.target != null)
					{
						CallMessage(i.target, i.method, null);
					}
				}
			}
			Call("LateUpdate");
			RunCoroutines("end");
			foreach (KeyValuePair<float, Object> d in destroys.ToArray())
			{
				if (Time.time >= d.Key)
				{
					destroys.Remove(d);
					DestroyNow(d.Value);
				}
			}
			Input.EndFrame();
		}
	}
}
