using UnityEngine;

/// <summary>
/// Vibrates the device through the Android vibrator service of the current activity.
/// </summary>
public static class Vibration
{
	public static void Vibrate(long milliseconds)
	{
		AndroidJavaClass actUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject actCurrent = actUnity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject vibrator = actCurrent.Call<AndroidJavaObject>("getSystemService", "vibrator");
		vibrator.Call("vibrate", milliseconds);
	}
}
