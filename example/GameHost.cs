using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: it builds the scenes, runs the frames in real time and hands the
/// player's input to the game. Program reads typed commands into it; the tests drive it directly.
/// </summary>
public class GameHost
{
	private const int FRAME_MILLISECONDS = 16;

	private readonly Stopwatch clock = new Stopwatch();
	private double lastFrame;

	/// <summary>Every message the game logged since the start.</summary>
	public readonly List<string> Log = new List<string>();

	public GameHost(string dataPath)
	{
		EngineHost.Reset();
		if (dataPath != null)
		{
			EngineHost.DataPath = dataPath;
		}
		Application.logMessageReceived += (condition, stackTrace, type) => Log.Add(type == LogType.Log ? condition : type + ": " + condition);
		MenuScenes.Register();
		SharedScenes.Register();
		LevelScenes.Register();
	}

	/// <summary>Loads the first scene of the build and runs its first frame.</summary>
	public void Start()
	{
		EngineHost.LoadFirstScene("startScene");
		clock.Start();
		lastFrame = 0;
		Frame();
	}

	private void Frame()
	{
		Thread.Sleep(FRAME_MILLISECONDS);
		double now = clock.Elapsed.TotalSeconds;
		EngineHost.Frame((float)(now - lastFrame));
		lastFrame = now;
	}

	public void Wait(float seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		do
		{
			Frame();
		}
		while (clock.Elapsed.TotalSeconds < end);
	}

	/// <summary>Runs frames until the condition holds; false when the time runs out first.</summary>
	public bool WaitUntil(Func<bool> condition, float timeoutSeconds)
	{
		double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > end)
			{
				return false;
			}
			Frame();
		}
		return true;
	}

	/// <summary>As the EventSystem would: the active object's click handlers (a Button when interactable, a Toggle flips).</summary>
	public bool Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			return false;
		}
		PointerEventData data = new PointerEventData();
		data.rawPointerPress = target;
		foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
		{
			handler.OnPointerClick(data);
		}
		Frame();
		return true;
	}

	public void Down(float x, float y)
	{
		EngineHost.PointerDown(ToScreen(x, y));
		Frame();
	}

	public void Move(float x, float y)
	{
		EngineHost.PointerMove(ToScreen(x, y));
		Frame();
	}

	public void Up(float x, float y)
	{
		EngineHost.PointerUp(ToScreen(x, y));
		Frame();
	}

	private static Vector3 ToScreen(float x, float y)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
	}

	/// <summary>The loaded scenes and their active objects: name, position, texts, toggle and button states.</summary>
	public string Show()
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			text.AppendLine("scene " + scene.name);
			foreach (GameObject root in scene.GetRootGameObjects())
			{
				Describe(root.transform, "  ", text);
			}
		}
		return text.ToString();
	}

	private static void Describe(Transform t, string indent, StringBuilder text)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		text.Append(indent + t.name + " " + t.position);
		Text label = t.GetComponent<Text>();
		if (label != null)
		{
			text.Append(" text=\"" + label.text.Replace("\r", "").Replace("\n", "\\n") + "\"");
		}
		Toggle toggle = t.GetComponent<Toggle>();
		if (toggle != null)
		{
			text.Append(" toggle=" + (toggle.isOn ? "on" : "off"));
		}
		Button button = t.GetComponent<Button>();
		if (button != null)
		{
			text.Append(" button=" + (button.interactable ? "enabled" : "disabled"));
		}
		text.AppendLine();
		foreach (Transform child in t)
		{
			Describe(child, indent + "  ", text);
		}
	}
}
