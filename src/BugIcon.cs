/*
 * Shows this object's renderer once Unity logs an error, assert or exception, listening to the
 * error handler's log event while enabled. Start destroys the object, because GetDebugShowBugIcon
 * returns false.
 */
using UnityEngine;

public class BugIcon : MonoBehaviour
{
	private void Start()
	{
		if (!GetDebugShowBugIcon())
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this);
	}

	private void OnEnable()
	{
		Singleton.ErrorHandler.OnUnityLog += OnUnityLog;
	}

	private void OnDisable()
	{
		if (Singleton.IsValid)
		{
			Singleton.ErrorHandler.OnUnityLog -= OnUnityLog;
		}
	}

	private void OnUnityLog(string logString, string stackTrace, LogType type)
	{
		switch (type)
		{
			case LogType.Error:
			case LogType.Assert:
			case LogType.Exception:
				gameObject.GetComponent<Renderer>().enabled = true;
				break;
		}
	}

	private bool GetDebugShowBugIcon() 
	{
		return false;
	}
}
