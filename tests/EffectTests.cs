using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Android bridges and the effect components, each on an object the engine's frames run, driven as their callers would.</summary>
public class EffectTests
{
	/// <summary>An object that awakes when activated, after its fields are filled (as an instantiated prefab would).</summary>
	private static T Inactive<T>(string name, out GameObject go) where T : Component
	{
		go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void AndroidBridgesReportCallStatesVibrateAndScaleByTheDisplayDpi()
	{
		float dpi = Screen.dpi;
		int height = Screen.height;
		try
		{
			Screen.dpi = 240f;
			GameHost host = Play.ToMenu();
			Assert.Equal(240f, Singleton.GuiManager.deviceDPI);

			CallStateBridge bridge = new GameObject("CallState").AddComponent<CallStateBridge>();
			List<CallStateBridge.ECallState> states = new List<CallStateBridge.ECallState>();
			bridge.OnCallStateChangeEvent += states.Add;
			host.Wait(0.05f);
			Assert.Same(bridge, CallStateBridge.Instance);
			foreach (string state in new[] { "1", "2", "0", "3" })
			{
				bridge.OnCallStateChange(state);
			}
			Assert.Equal(new[] { CallStateBridge.ECallState.CALL_STATE_RINGING, CallStateBridge.ECallState.CALL_STATE_OFFHOOK, CallStateBridge.ECallState.CALL_STATE_IDLE }, states);

			Vibration.Vibrate(70L);
			Assert.Contains("Vibrator: vibrate 70 ms", host.Log);

			// 1920 x 1080 pixels at 240 dpi is a 9.18" screen, 84% of the way from a small (5") to a
			// big (10") one, so the 1.5 of small screens becomes 1.08.
			GameObject badge = new GameObject("Badge");
			badge.transform.localScale = new Vector3(2f, 2f, 1f);
			badge.AddComponent<GuiObjectScaller>();
			host.Wait(0.05f);
			Assert.Equal(2.164f, badge.transform.localScale.x, 3);

			// The canvases follow the screen height and tell their listeners.
			DeviceScaller[] scalers = UnityEngine.Object.FindObjectsOfType<DeviceScaller>();
			Assert.NotEmpty(scalers);
			Assert.All(scalers, s => Assert.Equal(1080f / 1536f, s.GetComponent<CanvasScaler>().scaleFactor, 5));
			int refreshed = 0;
			scalers[0].OnDeviceScallerRefresh += () => refreshed++;
			Screen.height = 768;
			host.Wait(0.05f);
			Assert.All(scalers, s => Assert.Equal(0.5f, s.GetComponent<CanvasScaler>().scaleFactor, 5));
			Assert.Equal(1, refreshed);
		}
		finally
		{
			Screen.dpi = dpi;
			Screen.height = height;
		}
	}

	[Fact]
	public void FadersFadeInAndOutToTheirBaseAlphaAndHideTheirObject()
	{
		GameHost host = Play.ToMenu();
		SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
		sprite.color = new Color(1f, 1f, 1f, 0.8f);
		SpriteAlphaFader spriteFader = sprite.gameObject.AddComponent<SpriteAlphaFader>();
		CanvasFader canvasFader = new GameObject("Panel").AddComponent<CanvasFader>();
		CanvasGroup group = canvasFader.GetComponent<CanvasGroup>();
		group.alpha = 0.6f;
		MeshAlphaFader meshFader = new GameObject("Mesh").AddComponent<MeshAlphaFader>();
		MeshRenderer mesh = meshFader.GetComponent<MeshRenderer>();
		mesh.material = new Material((Shader)null);
		host.Wait(0.05f);

		// Sprite and canvas faders run on unscaled time, so they fade while the game is paused; the mesh fader waits.
		Singleton.TimeMachine.PauseGame();
		int shown = 0;
		spriteFader.OnShowComplete += () => shown++;
		canvasFader.OnShowComplete += () => shown++;
		spriteFader.Show(0.3f);
		canvasFader.Show(0.3f);
		meshFader.FadeOut(0.2f);
		Assert.Equal(0f, sprite.color.a);
		Assert.Equal(0f, group.alpha);
		Play.Until(host, () => shown == 2, "shown", 2f);
		Assert.Equal(0.8f, sprite.color.a);
		Assert.Equal(0.6f, group.alpha);
		Assert.Equal(1f, mesh.material.color.a);

		spriteFader.Hide(1f);
		canvasFader.Hide(1f);
		host.Wait(0.05f);
		Assert.InRange(sprite.color.a, 0.1f, 0.79f);
		Assert.InRange(group.alpha, 0.05f, 0.59f);
		Play.Until(host, () => !sprite.gameObject.activeSelf && !group.gameObject.activeSelf, "hidden", 3f);

		// A fade time of zero shows at once, at the base alpha.
		spriteFader.Show(0f);
		canvasFader.Show(0f);
		host.Wait(0.05f);
		Assert.Equal(0.8f, sprite.color.a);
		Assert.Equal(0.6f, group.alpha);

		Singleton.TimeMachine.UnpauseGame();
		Play.Until(host, () => mesh.material.color.a == 0f, "mesh faded out", 2f);
	}

	[Fact]
	public void PulsesRunTheirCyclesAndStopWhereTheyStarted()
	{
		GameHost host = Play.ToMenu();
		// Relative scaling: 1 to 1.5 times the scale at Awake, two cycles, then idle.
		GameObject countedObject;
		PulseBehaviour counted = Inactive<PulseBehaviour>("Counted", out countedObject);
		countedObject.transform.localScale = new Vector3(2f, 2f, 1f);
		counted.scalingMode = PulseBehaviour.ScalingMode.relative;
		counted.endingScale = 1.5f;
		counted.increasingTime = counted.decreasingTime = 0.1f;
		counted.pulseInfinite = false;
		counted.howManyCycles = 2;
		countedObject.SetActive(true);
		int peaks = 0;
		counted.OnPulseMaxScaleReached += go => peaks++;
		float biggest = 0f;
		counted.EnablePulsing(true);
		Play.Until(host, () => { biggest = Mathf.Max(biggest, counted.transform.localScale.x); return counted.GetPulseState() == PulseBehaviour.PulseState.IDLE; }, "two cycles", 3f);
		Assert.Equal(2, peaks);
		Assert.Equal(3f, biggest);
		Assert.Equal(new Vector3(2f, 2f, 1f), counted.transform.localScale);

		// A stop asked while growing waits until the pulse is back at its starting scale.
		PulseBehaviour pulse = new GameObject("Pulse").AddComponent<PulseBehaviour>();
		pulse.increasingTime = pulse.decreasingTime = 0.2f;
		pulse.EnablePulsing(true);
		host.Wait(0.08f);
		pulse.EnablePulsing(false);
		host.Wait(0.05f);
		Assert.True(pulse.transform.localScale.x > 1.2f);
		Play.Until(host, () => pulse.GetPulseState() == PulseBehaviour.PulseState.IDLE, "pulse stopped", 2f);
		Assert.Equal(Vector3.one, pulse.transform.localScale);
		// A scale outside the pulse's range is never crossed: the stop comes at the cycle's end.
		pulse.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		pulse.EnablePulsing(true);
		host.Wait(0.08f);
		pulse.EnablePulsing(false);
		Play.Until(host, () => pulse.GetPulseState() == PulseBehaviour.PulseState.IDLE, "pulse from outside its range stopped", 2f);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1f), pulse.transform.localScale);

		// The glow's alpha goes up and down over the period; stopping restores its colour.
		SpriteRenderer glow = new GameObject("Glow").AddComponent<SpriteRenderer>();
		glow.color = new Color(1f, 0.5f, 0f, 1f);
		PulseAlphaBehaviour alphaPulse = glow.gameObject.AddComponent<PulseAlphaBehaviour>();
		alphaPulse.fPulsePeriodTime = 0.2f;
		host.Wait(0.05f);
		alphaPulse.EnablePulse(true);
		Play.Until(host, () => glow.color.a < 0.5f, "glow fading in", 1f);
		Play.Until(host, () => glow.color.a == 1f, "glow full", 1f);
		Play.Until(host, () => glow.color.a == 0f, "glow out", 1f);
		alphaPulse.EnablePulse(false);
		Assert.Equal(new Color(1f, 0.5f, 0f, 1f), glow.color);

		// The UI pulse follows its curve once, scaled by the alpha it started with.
		Image shine = new GameObject("Shine").AddComponent<Image>();
		shine.color = new Color(1f, 1f, 1f, 0.5f);
		PulseUIAlphaBehaviour uiPulse = shine.gameObject.AddComponent<PulseUIAlphaBehaviour>();
		uiPulse.durationTime = 0.3f;
		uiPulse.effectCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.2f));
		uiPulse.playOnAwake = true;
		float brightest = 0f;
		Play.Until(host, () => { brightest = Mathf.Max(brightest, shine.color.a); return Mathf.Abs(shine.color.a - 0.1f) < 1e-5f; }, "UI pulse played", 2f);
		Assert.InRange(brightest, 0.4f, 0.5f);
		host.Wait(0.1f);
		Assert.Equal(0.1f, shine.color.a, 5);
		// A looping one stops where its curve ends.
		uiPulse.loop = true;
		uiPulse.EnableEffect(true);
		host.Wait(0.1f);
		uiPulse.EnableEffect(false);
		host.WaitUntil(() => { Assert.Equal(0.1f, shine.color.a, 5); return false; }, 0.4f);
	}

	[Fact]
	public void MotionEffectsResizeRotateShakeFloatAndWobble()
	{
		GameHost host = Play.ToMenu();
		// Four resizes started together see the same time: the linear one tells how far they are.
		ResizeBehaviour[] resizes = new ResizeBehaviour[4];
		int ended = 0;
		for (int i = 0; i < resizes.Length; i++)
		{
			resizes[i] = new GameObject("Resize" + i).AddComponent<ResizeBehaviour>();
			resizes[i].OnMaxScaleReached += go => ended++;
			resizes[i].StartResizing(1f, 3f, 0.4f, (ResizeBehaviour.Progress)i);
		}
		Func<int, float> done = i => (resizes[i].transform.localScale.x - 1f) / 2f;
		Play.Until(host, () => done(0) > 0.2f, "resizing", 2f);
		float t = done(0);
		Assert.InRange(t, 0.2f, 0.9f);
		Assert.Equal(t * t, done((int)ResizeBehaviour.Progress.ACCELERETED), 4);
		Assert.Equal(t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t), done((int)ResizeBehaviour.Progress.ACCELERATED_SLOWDOWN), 4);
		Assert.Equal(1f - (1f - t) * (1f - t), done((int)ResizeBehaviour.Progress.SLOWDOWN), 4);
		Play.Until(host, () => ended == 4, "every resize ended", 2f);
		host.Wait(0.1f);
		Assert.All(resizes, r => Assert.Equal(new Vector3(3f, 3f, 3f), r.transform.localScale));

		RotateBehaviour rotate = new GameObject("Rotate").AddComponent<RotateBehaviour>();
		rotate.speed = 180f;
		Play.Until(host, () => rotate.transform.eulerAngles.z > 30f, "turning", 2f);
		rotate.Rotate(false);
		float stopped = rotate.transform.eulerAngles.z;
		host.Wait(0.05f);
		Assert.Equal(stopped, rotate.transform.eulerAngles.z);
		rotate.InverseRotation();
		rotate.Rotate(true);
		Play.Until(host, () => rotate.transform.eulerAngles.z < stopped - 10f, "turning back", 2f);

		// Shakes swing around the rotation the object had at Start, within its turned parent.
		GameObject shaken = new GameObject("Shaken");
		shaken.transform.SetParent(new GameObject("ShakenParent").transform);
		shaken.transform.parent.localRotation = Quaternion.Euler(0f, 0f, 45f);
		shaken.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
		ShakeBehaviour shake = shaken.AddComponent<ShakeBehaviour>();
		shake.shakeSpeed = 30f;
		shake.shakePower = 20f;
		Func<float> swing = () => Mathf.Abs((shaken.transform.localRotation.eulerAngles.z - 30f + 540f) % 360f - 180f);
		host.Wait(0.05f);
		bool once = false;
		shake.OnShakedOnceComplete += () => once = true;
		shake.ShakeOnce(0.3f);
		float widest = 0f;
		Play.Until(host, () => { widest = Mathf.Max(widest, swing()); return once; }, "shaken once", 2f);
		Assert.InRange(widest, 5f, 20.01f);
		Assert.InRange(swing(), 0f, 0.001f);
		// Repeating: rest until periodStart, shake until periodEnd, and again.
		shake.periodStart = 0.15f;
		shake.periodEnd = 0.3f;
		shake.EnableShaking(true);
		List<bool> runs = new List<bool>();
		host.WaitUntil(() => { bool moving = swing() > 0.001f; if (runs.Count == 0 || runs[runs.Count - 1] != moving) { runs.Add(moving); } return false; }, 0.75f);
		Assert.Equal(new[] { false, true, false, true }, runs.GetRange(0, 4));
		shake.EnableShaking(false);
		Assert.InRange(swing(), 0f, 0.001f);

		// Floating: up for half the interval, then down, by a quarter of the amplitude.
		FloatingBehaviour floating = new GameObject("Floating").AddComponent<FloatingBehaviour>();
		floating.TimeIntervalInSeconds = 0.4f;
		floating.EnableFloating(true);
		float highest = 0f;
		Play.Until(host, () => { highest = Mathf.Max(highest, floating.transform.localPosition.y); return floating.transform.localPosition.y < highest - 0.1f; }, "floats up and down", 2f);
		Assert.InRange(highest, 0.18f, 0.25f);
		floating.EnableFloating(false);
		float y = floating.transform.localPosition.y;
		host.Wait(0.05f);
		Assert.Equal(y, floating.transform.localPosition.y);

		// Jelly: x and y wobble within 10% of the scale at Start; z stays.
		GameObject jelly = new GameObject("Jelly");
		jelly.transform.localScale = new Vector3(2f, 2f, 2f);
		jelly.AddComponent<GellyBehaviour>();
		float low = 2f, high = 2f;
		host.WaitUntil(() =>
		{
			Vector3 s = jelly.transform.localScale;
			Assert.InRange(s.x, 1.8f, 2.2f);
			Assert.InRange(s.y, 1.8f, 2.2f);
			Assert.Equal(2f, s.z);
			low = Mathf.Min(low, s.x);
			high = Mathf.Max(high, s.x);
			return false;
		}, 0.5f);
		Assert.True(high - low > 0.05f);
	}

	[Fact]
	public void BlinkWaitsItsDelayMovesAndRepeatsOrEnds()
	{
		GameHost host = Play.ToMenu();
		GameObject from = new GameObject("From");
		GameObject to = new GameObject("To");
		to.transform.position = new Vector3(4f, 0f, 0f);
		Image image = new GameObject("Shine").AddComponent<Image>();
		image.transform.position = new Vector3(9f, 9f, 0f);
		BlinkUI blink = image.gameObject.AddComponent<BlinkUI>();
		blink.blinkGraphic = image;
		blink.startPositionHelper = from;
		blink.endPositionHelper = to;
		blink.BlinkAlphaOverLifetime = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.25f));
		blink.moveTime = 0.3f;
		blink.activateOnStart = true;
		blink.initialDelay = 0.3f;
		blink.repeat = true;
		blink.interwal = 0.2f;
		Func<float> x = () => image.transform.position.x;

		host.Wait(0.1f);
		Assert.Equal(Vector3.zero, image.transform.position);
		Play.Until(host, () => x() > 0.5f && x() < 3.5f, "moving", 2f);
		Assert.Equal(blink.BlinkAlphaOverLifetime.Evaluate(x() / 4f), image.color.a, 4);
		Play.Until(host, () => x() == 4f, "at the end", 2f);
		Assert.Equal(0.25f, image.color.a);
		Play.Until(host, () => x() == 0f, "back at the start", 2f);
		Play.Until(host, () => x() > 0f, "moving again", 2f);

		bool ended = false;
		blink.OnEndReached += go => ended = true;
		blink.repeat = false;
		Play.Until(host, () => ended, "end reached", 2f);
		host.Wait(0.3f);
		Assert.Equal(4f, x());
	}

	[Fact]
	public void GoalGraphicsComeFromTheirListsAmbientSoundLoopsAndRotationIsHeldFlat()
	{
		GameHost host = Play.ToMenu();
		// The goal-reached prefab picks its colour and sprite when each copy awakes; every entry can come up.
		GameObject prefab = EngineHost.CreatePrefab("GoalReached");
		MetaReachGraphicSwapper swapper = prefab.AddComponent<MetaReachGraphicSwapper>();
		swapper.graphicTarget = prefab.AddComponent<SpriteRenderer>();
		swapper.textColorPalet = new List<Color> { Color.red, Color.white, new Color(0f, 0f, 1f, 1f) };
		swapper.metaReachGraphics = new List<Sprite> { Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero), Sprite.Create(null, new Rect(0f, 0f, 2f, 2f), Vector2.zero) };
		HashSet<Color> colours = new HashSet<Color>();
		HashSet<Sprite> sprites = new HashSet<Sprite>();
		for (int i = 0; i < 30; i++)
		{
			SpriteRenderer copy = UnityEngine.Object.Instantiate(prefab).GetComponent<SpriteRenderer>();
			colours.Add(copy.color);
			sprites.Add(copy.sprite);
		}
		Assert.True(colours.SetEquals(swapper.textColorPalet));
		Assert.True(sprites.SetEquals(swapper.metaReachGraphics));

		// The ambient clip loops from Awake; only while active does its volume change, every 5 to 15 s of game time.
		GameObject ambientObject;
		AmbientSoundManager ambient = Inactive<AmbientSoundManager>("Ambient", out ambientObject);
		ambient.ambientClip = new List<AudioClip> { AudioClip.Create("birds", 0, 1, 44100, false) };
		ambientObject.SetActive(true);
		AudioSource source = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == ambient.ambientClip[0]);
		Assert.True(source.isPlaying && source.loop);
		Singleton.TimeMachine.timeScale = 40f;
		host.Wait(0.5f);
		Assert.Equal(1f, source.volume);
		ambient.IsActive = true;
		Play.Until(host, () => source.volume != 1f, "volume changed", 2f);
		Assert.InRange(source.volume, 0.1f, 0.5f);
		Singleton.TimeMachine.timeScale = 1f;
		UnityEngine.Object.Destroy(ambientObject);
		host.Wait(0.05f);
		Assert.False(source.isPlaying);

		// The constraint, once given a depth, keeps only the turn around z and holds the depth.
		GameObject tilted = new GameObject("Tilted");
		Quaternion tilt = Quaternion.Euler(20f, 10f, 40f);
		tilted.transform.rotation = tilt;
		RotationConstraintXY constraint = tilted.AddComponent<RotationConstraintXY>();
		constraint.zFreeze = true;
		host.Wait(0.05f);
		Assert.True(tilt == tilted.transform.rotation);
		constraint.ChangeZPosition(-3f);
		host.Wait(0.05f);
		Quaternion held = tilted.transform.rotation;
		Assert.Equal(new float[] { 0f, 0f, tilt.z, tilt.w }, new float[] { held.x, held.y, held.z, held.w });
		Assert.Equal(-3f, tilted.transform.position.z);
	}
}
