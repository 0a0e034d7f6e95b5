// Stand-in for the Unity engine (UnityEngine): Time, Input, Debug, Application, attributes and the log types.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Time
	{
		private static Stopwatch sinceStartup = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; }
		public static float fixedDeltaTime { get; set; }
		public static int frameCount { get; private set; }

		public static float realtimeSinceStartup
		{
			get { return (float)sinceStartup.Elapsed.TotalSeconds; }
		}

		static Time()
		{
			Reset();
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			sinceStartup = Stopwatch.StartNew();
		}

		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			deltaTime = delta * timeScale;
			time += deltaTime;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The player's finger, set by the host before each frame: down and up last one frame.</summary>
	public static class Input
	{
		private static bool held;
		private static bool down;
		private static bool up;
		private static TouchPhase phase;

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return held || up ? 1 : 0; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			// Only button 0 is ever pressed here, and any other button always gives false, unlike
			// Unity, which also reports the right and middle buttons.
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static Touch GetTouch(int index)
		{
			if (index >= touchCount)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			Touch t = new Touch();
			t.position = mousePosition;
			t.phase = phase;
			return t;
		}

		internal static void Pointer(TouchPhase newPhase, Vector3 screenPosition)
		{
			mousePosition = screenPosition;
			phase = newPhase;
			down |= newPhase == TouchPhase.Began;
			up |= newPhase == TouchPhase.Ended;
			held = newPhase != TouchPhase.Ended;
		}

		internal static void EndFrame()
		{
			down = false;
			up = false;
			if (held)
			{
				phase = TouchPhase.Stationary;
			}
		}

		internal static void Reset()
		{
			held = down = up = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void Log(object message, Object context)
		{
			// The context argument is ignored here; Unity uses it to highlight the object in the
			// editor.
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		/// <summary>
		/// This draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		private static void Write(LogType type, object message)
		{
			Application.Report(message == null ? "Null" : message.ToString(), new StackTrace(2, false).ToString(), type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>The data folder; the host sets it (default: a folder under the user's home).</summary>
		public static string persistentDataPath { get; internal set; }

		public static string identifier
		{
			// This is always one fixed string, unlike Unity, which returns the application's
			// bundle identifier.
			get { return "com.example.game"; }
		}

		public static string unityVersion
		{
			get { return "stand-in"; }
		}

		public static int targetFrameRate { get; set; }

		static Application()
		{
			Reset();
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
		}

		internal static void Report(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition);
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
		}
	}

	/// <summary>Editor drawing: the engine never calls OnDrawGizmos here, so nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
		public int order;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
