/*
 * Boot sequence run as a per-frame state machine: it idles one frame, waits half a second, loads
 * the init scene additively, and polls until the singleton is valid. It then waits for the init
 * scene's close to begin and unloads the start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
	enum StartScenePhase
	{
		STATE_NONE,
		STATE_WAIT_TO_SHOW,
		STATE_LOAD_INIT_SCENE,
		STATE_WAIT_FOR_SINGLETON,
		STATE_WAIT_FOR_UNLOAD,
		STATE_UNLOAD_SCENE,
		STATE_UNLOADING_SCENE
	}

	StartScenePhase _myState = StartScenePhase.STATE_NONE;
	float _fWaitTime = 0.5f;

	void Start()
	{
	}

	void OnDestroy()
	{
		// Removing a handler that was never added or is already removed is harmless, so this
		// covers leaving from any state.
		if(Singleton.IsValid)
			Singleton.ScenesManager.OnSceneClose -= ScenesManager_OnSceneClose;
	}

	void Update()
	{
		switch (_myState)
		{
			case StartScenePhase.STATE_NONE:
				// This first pass only advances the state, so the timer starts counting on the
				// next frame.
				_myState = StartScenePhase.STATE_WAIT_TO_SHOW;

				break;
			case StartScenePhase.STATE_WAIT_TO_SHOW:
				_fWaitTime -= Time.deltaTime;

				if (_fWaitTime <= 0.0f)
				{
					_myState = StartScenePhase.STATE_LOAD_INIT_SCENE;
				}

				break;

			case StartScenePhase.STATE_LOAD_INIT_SCENE:

				// The state changes in the same frame, so the load is requested only once.
				SceneManager.LoadSceneAsync("initScene", LoadSceneMode.Additive);
				
				_myState = StartScenePhase.STATE_WAIT_FOR_SINGLETON;

				break;
			
			case StartScenePhase.STATE_WAIT_FOR_SINGLETON:
				// Polled each frame, since the load is asynchronous and the singleton may not be
				// valid yet.
				if(Singleton.IsValid)
				{
					Singleton.ScenesManager.OnSceneClose += ScenesManager_OnSceneClose;
					_myState = StartScenePhase.STATE_WAIT_FOR_UNLOAD;
				}

				break;
			case StartScenePhase.STATE_WAIT_FOR_UNLOAD:
				break;

			case StartScenePhase.STATE_UNLOAD_SCENE:
				SceneManager.UnloadSceneAsync("startScene");

				_myState = StartScenePhase.STATE_UNLOADING_SCENE;
				break;

			case StartScenePhase.STATE_UNLOADING_SCENE:
				break;
		}
	}
	void ScenesManager_OnSceneClose(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		if (scene == ScenesManager.ESceneType.SCENE_INIT && phase == ScenesManager.LevelStatePhase.BEGIN)
		{
			_myState = StartScenePhase.STATE_UNLOAD_SCENE;
			// Unsubscribes at once so later scene-close events cannot reset the state after
			// unloading has started.
			Singleton.ScenesManager.OnSceneClose -= ScenesManager_OnSceneClose;
		}
	}
}
