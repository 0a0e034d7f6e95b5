using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Relays every engine log message through OnUnityLog while initialized, and names the log file of
/// this run.
/// </summary>
public class ErrorHandler : BaseSingletonObject
{
	public delegate void UnityLog(string logString, string stackTrace, LogType type);
	public event UnityLog OnUnityLog = (logString, stackTrace, type) => {};

	private string _uniqueErrorFilename;

	protected override void InitInternal()
	{
		base.InitInternal();
		Application.logMessageReceived += HandleLog;
	}

	protected override void DeinitInternal()
	{
		Application.logMessageReceived -= HandleLog;
		base.DeinitInternal();
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		OnUnityLog(logString, stackTrace, type);
	}

	/// <summary>
	/// The name is made on the first call from the current time, and the same name is returned for
	/// the rest of the run.
	/// </summary>
	public string GetUniqueErrorFilename()
	{
		if (_uniqueErrorFilename == null)
		{
			_uniqueErrorFilename = Path.Combine(DataManager.PathData.LogsPathName, "log_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".txt");
		}
		return _uniqueErrorFilename;
	}
}
