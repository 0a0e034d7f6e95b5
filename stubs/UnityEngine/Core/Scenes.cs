// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the host's builders, loaded and unloaded asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	internal class SceneData
	{
		public string name;
		public List<GameObject> roots = new List<GameObject>();
		public bool building;
		public bool asset;
		public bool loaded;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal SceneData scene;
		internal bool unload;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; }

		public AsyncOperation()
		{
			allowSceneActivation = true;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		public string name
		{
			get { return data == null ? null : data.name; }
		}

		public bool isLoaded
		{
			get { return data != null && data.loaded; }
		}

		public bool IsValid()
		{
			return data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			return data.roots.ToArray();
		}
	}

	public static class SceneManager
	{
		internal static List<SceneData> scenes = new List<SceneData>();
		internal static SceneData activeScene;
		internal static SceneData buildingScene;
		internal static SceneData dontDestroyScene;
		internal static Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
		private static List<AsyncOperation> operations = new List<AsyncOperation>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			Reset();
		}

		internal static void Reset()
		{
			scenes.Clear();
			operations.Clear();
			sceneLoaded = null;
			buildingScene = null;
			dontDestroyScene = new SceneData();
			dontDestroyScene.name = "DontDestroyOnLoad";
			dontDestroyScene.loaded = true;
			activeScene = new SceneData();
			activeScene.name = "Untitled";
			activeScene.loaded = true;
			scenes.Add(activeScene);
		}

		internal static IEnumerable<SceneData> LiveScenes()
		{
			List<SceneData> live = new List<SceneData>(scenes);
			live.Add(dontDestroyScene);
			return live;
		}

		public static int sceneCount
		{
			get { return scenes.Count; }
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(scenes[index]);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(activeScene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.data == null || !scenes.Contains(scene.data))
			{
				return false;
			}
			activeScene = scene.data;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene(scenes.Find(s => s.name == name));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			// The mode is ignored. A Single load here keeps every other scene loaded and
			// sceneLoaded reports Additive, unlike Unity, which unloads the other scenes for
			// Single.
			AsyncOperation op = new AsyncOperation();
			op.scene = new SceneData();
			op.scene.name = sceneName;
			operations.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// Any loaded scene may be unloaded here, even the last one, after which activeScene
			// becomes null. Unity refuses to unload the last loaded scene and returns null.
			if (scene.data == null || !scenes.Contains(scene.data))
			{
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.scene = scene.data;
			op.unload = true;
			operations.Add(op);
			return op;
		}

		/// <summary>Moves every object of source into destination; source is gone.</summary>
		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			foreach (GameObject root in sourceScene.data.roots.ToArray())
			{
				root.MoveToScene(destinationScene.data);
			}
			scenes.Remove(sourceScene.data);
			sourceScene.data.loaded = false;
			if (activeScene == sourceScene.data)
			{
				activeScene = destinationScene.data;
			}
		}

		/// <summary>Loads a scene at once, as the first scene of the build is loaded.</summary>
		internal static void LoadNow(string sceneName)
		{
			SceneData scene = new SceneData();
			scene.name = sceneName;
			Activate(scene);
			if (scenes.Count == 2 && scenes[0].roots.Count == 0 && scenes[0].name == "Untitled")
			{
				scenes.RemoveAt(0);
			}
			activeScene = scene;
		}

		private static void Activate(SceneData scene)
		{
			scenes.Add(scene);
			scene.building = true;
			buildingScene = scene;
			try
			{
				builders[scene.name](new Scene(scene));
			}
			finally
			{
				buildingScene = null;
				scene.building = false;
			}
			scene.loaded = true;
			foreach (GameObject root in scene.roots.ToArray())
			{
				Engine.Activate(root);
			}
			if (sceneLoaded != null)
			{
				sceneLoaded(new Scene(scene), LoadSceneMode.Additive);
			}
		}

		/// <summary>Loads advance in order: progress stops at 0.9 until activation is allowed; unloads finish on the next frame.</summary>
		internal static void ProcessOperations()
		{
			foreach (AsyncOperation op in operations.ToArray())
			{
				if (op.unload)
				{
					operations.Remove(op);
					scenes.Remove(op.scene);
					op.scene.loaded = false;
					foreach (GameObject root in op.scene.roots.ToArray())
					{
						Engine.DestroyNow(root);
					}
					if (activeScene == op.scene)
					{
						activeScene = scenes.Count > 0 ? scenes[0] : null;
					}
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (operations.Count == 0)
			{
				return;
			}
			AsyncOperation load = operations[0];
			if (load.progress < 0.9f)
			{
				load.progress = Math.Min(0.9f, load.progress + 0.3f);
			}
			else if (load.allowSceneActivation)
			{
				operations.Remove(load);
				Activate(load.scene);
				load.progress = 1f;
				load.isDone = true;
			}
		}
	}
}
