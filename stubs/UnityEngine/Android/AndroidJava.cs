// Stand-in for the Unity engine (UnityEngine): the Java bridge, answered by a plain stand-in of an Android device (activity, display metrics, vibrator).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	/// <summary>
	/// A Java object of the pretend device, known by its class name. The activity runs runOnUiThread
	/// at once, the display fills DisplayMetrics with Screen.dpi, the vibrator logs; any other call
	/// gives an empty object or the default value.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		private const string PLAYER = "com.unity3d.player.UnityPlayer";
		private const string ACTIVITY = "com.unity3d.player.UnityPlayerActivity";
		private const string WINDOW_MANAGER = "android.view.WindowManager";
		private const string DISPLAY = "android.view.Display";
		private const string VIBRATOR = "android.os.Vibrator";

		private static int lastHandle;

		private readonly string className;
		private readonly IntPtr handle;
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			handle = new IntPtr(++lastHandle);
		}

		/// <summary>An empty object: what a call the device does not know returns.</summary>
		private AndroidJavaObject()
		{
		}

		/// <summary>The Java reference; zero for an empty object.</summary>
		public IntPtr GetRawObject()
		{
			return handle;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(Invoke(methodName, args));
		}

		public T Get<T>(string fieldName)
		{
			object value;
			fields.TryGetValue(fieldName, out value);
			return Convert<T>(value);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Convert<T>(null);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Convert<T>(className == PLAYER && fieldName == "currentActivity" ? new AndroidJavaObject(ACTIVITY) : null);
		}

		public void Dispose()
		{
		}

		private object Invoke(string methodName, object[] args)
		{
			switch (className + "." + methodName)
			{
				case ACTIVITY + ".runOnUiThread":
					((AndroidJavaRunnable)args[0])();
					return null;
				case ACTIVITY + ".getWindowManager":
					return new AndroidJavaObject(WINDOW_MANAGER);
				case WINDOW_MANAGER + ".getDefaultDisplay":
					return new AndroidJavaObject(DISPLAY);
				case DISPLAY + ".getMetrics":
					AndroidJavaObject metrics = (AndroidJavaObject)args[0];
					metrics.fields["xdpi"] = Screen.dpi;
					metrics.fields["ydpi"] = Screen.dpi;
					return null;
				case ACTIVITY + ".getSystemService":
					return (string)args[0] == "vibrator" ? new AndroidJavaObject(VIBRATOR) : null;
				case VIBRATOR + ".vibrate":
					Debug.Log("Vibrator: vibrate " + System.Convert.ToInt64(args[0]) + " ms");
					return null;
			}
			return null;
		}

		private static T Convert<T>(object value)
		{
			if (value is T)
			{
				return (T)value;
			}
			if (value == null)
			{
				return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
			}
			return (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
