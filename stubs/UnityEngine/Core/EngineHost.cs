// Stand-in only (no such class in Unity): what the host program uses to play the engine's part — scene builders, frames, the finger and a reset.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The builder runs when the scene activates; what it creates belongs to the scene and awakes when it returns.</summary>
		public static void RegisterScene(string name, Action<Scene> builder)
		{
			SceneManager.builders[name] = builder;
		}

		/// <summary>An asset object: in no scene, it never awakes; Instantiate copies it into the active scene.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject prefab = new GameObject(name, false, true);
			SceneData assets = new SceneData();
			assets.name = "Assets";
			assets.asset = true;
			assets.building = true;
			prefab.MoveToScene(assets);
			return prefab;
		}

		public static void LoadFirstScene(string name)
		{
			SceneManager.LoadNow(name);
		}

		public static void Frame(float deltaTime)
		{
			Engine.Frame(deltaTime);
		}

		public static string DataPath
		{
			get { return Application.persistentDataPath; }
			set { Application.persistentDataPath = value; }
		}

		public static void PointerDown(Vector3 screenPosition)
		{
			Input.Pointer(TouchPhase.Began, screenPosition);
		}

		public static void PointerMove(Vector3 screenPosition)
		{
			Input.Pointer(TouchPhase.Moved, screenPosition);
		}

		public static void PointerUp(Vector3 screenPosition)
		{
			Input.Pointer(TouchPhase.Ended, screenPosition);
		}

		/// <summary>Forgets every object, scene, pending call and static event, as a fresh start of the engine.</summary>
		public static void Reset()
		{
			foreach (SceneData scene in SceneManager.LiveScenes())
			{
				foreach (GameObject root in scene.roots.ToArray())
				{
					Engine.DestroyNow(root);
				}
			}
			Engine.Reset();
			SceneManager.Reset();
			Application.Reset();
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Random.Reset();
		}
	}
}
