/*
 * Unit checks of the game's shared helpers, most of them run without a scene: text formatting, the
 * Crypto wrapper and its password generator, random numbers, distance metrics, rounding and
 * progress curves. Tests that need frame time start a menu with Play.ToMenu and step it through
 * the GameHost. This way timers, the state machine and interpolation run against real and game
 * time, including while Singleton.TimeMachine has the game paused. The last test writes a record
 * with BinaryFormatter and reads it back after the assembly version in its bytes has been changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Crypto = Usefull.Crypto;

public class UtilityTests
{
	[Fact]
	public void CurrencyTakesPrefixesUntilItFitsAndTimeSpansPadToTwoDigits()
	{
		// The width limit decides the unit: 12345 fits in 5 characters as it is, and in 4 it
		// becomes 12k. For 1234567, 1234k would need 5 characters, so M is used and gives 1M.
		Assert.Equal("12345", Usefull.FormatCurrencyString(12345, 5));
		Assert.Equal("12k", Usefull.FormatCurrencyString(12345, 4));
		Assert.Equal("1M", Usefull.FormatCurrencyString(1234567, 4));
		// Hours, minutes and seconds are each padded to two digits.
		Assert.Equal("01:02:03", Usefull.FormatTimeSpan(new TimeSpan(1, 2, 3)));
		Assert.Equal("12:34:56", Usefull.FormatTimeSpan(new TimeSpan(12, 34, 56)));
	}

	[Fact]
	public void CryptoRoundTripsWithAKeyAndPassesTextThroughWithout()
	{
		string profile = "{\"gamePlayed\":7}";
		// The default key gives Base64 with no trace of the JSON, and the community key gives
		// different text for the same input.
		string secret = Crypto.EncryptToBase64String(profile);
		Assert.True(Crypto.IsBase64String(secret));
		Assert.DoesNotContain("gamePlayed", secret);
		Assert.NotEqual(secret, Crypto.EncryptToBase64String(profile, Crypto.ECryptoKey.COMMUNITY_KEY));
		Assert.Equal(profile, Crypto.DecryptFromBase64String(secret));
		string read;
		Assert.True(Crypto.TryDecryptFromBase64String(secret, out read));
		Assert.Equal(profile, read);
		byte[] bytes = Encoding.UTF8.GetBytes(profile);
		// The byte API round-trips the same payload under the default key.
		Assert.Equal(bytes, Crypto.TryDecryptBytes(Crypto.EncryptToBytes(bytes)));

		// Off (as the profile is saved): text passes through both ways; bytes give nothing.
		Assert.Equal(profile, Crypto.EncryptToBase64String(profile, Crypto.ECryptoKey.NO_ENCRYPTION));
		// The profile text is not Base64, as checked below, yet with the key off the try-decrypt
		// still succeeds and hands it back unchanged.
		Assert.True(Crypto.TryDecryptFromBase64String(profile, Crypto.ECryptoKey.NO_ENCRYPTION, out read));
		Assert.Equal(profile, read);
		Assert.Null(Crypto.EncryptToBytes(bytes, Crypto.ECryptoKey.NO_ENCRYPTION));

		// Base64 needs whole groups of four from its alphabet, padding only at the end.
		Assert.True(Crypto.IsBase64String(" QUJD "));
		Assert.False(Crypto.IsBase64String("QUJ"));
		Assert.False(Crypto.IsBase64String("QU=D"));
		Assert.False(Crypto.IsBase64String(profile));
	}

	[Fact]
	public void PasswordsHaveTheAskedLengthAndNoLookAlikeCharacters()
	{
		// The set leaves out i, l, o, u and v in both cases, and the digits 0 and 1.
		const string allowed = "abcdefghjkmnpqrstwxyzABCDEFGHJKMNPQRSTWXYZ23456789*$-+?_&=!%{}/";
		Assert.Equal(16, Crypto.PasswordGenerator.Generate().Length);
		string password = Crypto.PasswordGenerator.Generate(500);
		Assert.Equal(500, password.Length);
		Assert.All(password, c => Assert.Contains(c.ToString(), allowed));
		// More than 40 distinct characters in 500 draws shows the output spreads over the set
		// rather than repeating a few.
		Assert.True(new HashSet<char>(password).Count > 40);
	}

	[Fact]
	public void RandomRangesAndSequencesKeepTheirBounds()
	{
		MathUtils.Random.PseudoRandomGenerator sequence = new MathUtils.Random.PseudoRandomGenerator();
		MathUtils.Random.PseudoRandomGenerator same = new MathUtils.Random.PseudoRandomGenerator(1);
		// The default constructor acts as seed 1: both give 4201 first and stay in step
		// afterwards, while seed 0 gives 0.
		Assert.Equal(4201u, sequence.GetNext());
		Assert.Equal(4201u, same.GetNext());
		Assert.Equal(sequence.GetNext(), same.GetNext());
		Assert.Equal(0u, new MathUtils.Random.PseudoRandomGenerator(0).GetNext());
		for (int i = 0; i < 200; i++)
		{
			// Float results stay within their bounds, and raw values stay within 0 to 32767.
			Assert.InRange(sequence.Range(-2f, 3f), -2f, 3f);
			Assert.InRange(sequence.GetNext(), 0u, 32767u);
		}

		// The int range includes its maximum; the float range stays below it.
		HashSet<int> ints = new HashSet<int>();
		for (int i = 0; i < 200; i++)
		{
			// Over 200 draws, Range(3, 5) on ints hits each of 3, 4 and 5, and About(10, 2) stays
			// within 10 ± 2.
			ints.Add(MathUtils.Random.Range(3, 5));
			Assert.InRange(MathUtils.Random.About(10, 2), 8, 12);
			float f = MathUtils.Random.Range(1f, 2f);
			Assert.True(f >= 1f && f < 2f);
		}
		Assert.Equal(new HashSet<int> { 3, 4, 5 }, ints);
		// Equal bounds return that bound.
		Assert.Equal(2.5f, MathUtils.Random.Range(2.5f, 2.5f));
		// The random circle and sphere points have length 1, to four decimals.
		Assert.Equal(1f, MathUtils.Random.UnitCircle().magnitude, 4);
		Assert.Equal(1f, MathUtils.Random.UnitSphere().magnitude, 4);
	}

	[Fact]
	public void MetricsMinMaxRoundingAndProgressCurves()
	{
		Vector3 a = Vector3.zero;
		Vector3 b = new Vector3(3f, -5f, 7f);
		// Here b − a = (3, −5, 7). The maximum metric takes the largest absolute part, 7, and its
		// XY form 5. The city metric sums the parts, 3 + 5 + 7 = 15, and its XY form 3 + 5 = 8.
		Assert.Equal(7f, MathUtils.Metrics.distanceMaximumMetric(a, b));
		Assert.Equal(5f, MathUtils.Metrics.distanceXYMaximumMetric(a, b));
		Assert.Equal(15f, MathUtils.Metrics.distanceCityMetric(a, b));
		Assert.Equal(8f, MathUtils.Metrics.distanceXYCityMetric(a, b));

		// Of equal items the first is kept.
		string[] words = { "bb", "a", "c", "dd" };
		Comparison<string> byLength = (x, y) => x.Length.CompareTo(y.Length);
		// The lengths are 2, 1, 1, 2: Min returns a, not c, and Max returns bb, not dd, for lists
		// and arrays alike.
		Assert.Equal("a", MathUtils.Algorithms.Min(new List<string>(words), byLength));
		Assert.Equal("bb", MathUtils.Algorithms.Max(new List<string>(words), byLength));
		Assert.Equal("bb", MathUtils.Algorithms.Max(words, byLength));

		Assert.Equal(3.14f, MathUtils.RoundToNumberOfDecimalPlaces(3.14159f, 2));
		// Two significant figures turn 12345 into 12000 and keep the sign for −12345; zero figures
		// give 0.
		Assert.Equal(12000, MathUtils.RoundToSignificantNumbers(12345f, 2));
		Assert.Equal(-12000, MathUtils.RoundToSignificantNumbers(-12345f, 2));
		Assert.Equal(0, MathUtils.RoundToSignificantNumbers(12345f, 0));
		Assert.Equal(-1f, MathUtils.GetSignOfValue(-4f));

		Func<float, float>[] curves = { MathUtils.Progress.Linear, MathUtils.Progress.Accelerated, MathUtils.Progress.DoubleAccelerated, MathUtils.Progress.AcceleratedSlowdown, MathUtils.Progress.Slowdown, MathUtils.Progress.DoubleSlowdown };
		// Every curve maps 0 to 0 and 1 to 1. The expected midpoints are 0.5, 0.5², 0.5⁴, 0.5, 1 −
		// 0.5² and 1 − 0.5⁴.
		float[] halfway = { 0.5f, 0.25f, 0.0625f, 0.5f, 0.75f, 0.9375f };
		for (int i = 0; i < curves.Length; i++)
		{
			Assert.Equal(0f, curves[i](0f));
			Assert.Equal(1f, curves[i](1f));
			Assert.Equal(halfway[i], curves[i](0.5f));
		}
		// AcceleratedSlowdown is symmetric here: 0.08 at 0.2, which is 2 × 0.2², and 1 − 0.08 at
		// 0.8.
		Assert.Equal(0.08f, MathUtils.Progress.AcceleratedSlowdown(0.2f), 5);
		Assert.Equal(0.92f, MathUtils.Progress.AcceleratedSlowdown(0.8f), 5);
	}

	[Fact]
	public void TimersPauseResumeTerminateAndFollowTheGameTimeScale()
	{
		GameHost host = Play.ToMenu();
		Timer timer = new Timer();
		int elapsed = 0;
		timer.OnTimeElapsed += () => elapsed++;
		// A 0.3 s timer is paused after 0.05 s, and its time from start stays frozen over a
		// further 0.1 s wait.
		timer.Start(0.3f);
		host.Wait(0.05f);
		timer.Pause();
		float paused = timer.TimeFromStart;
		host.Wait(0.1f);
		Assert.Equal(paused, timer.TimeFromStart);
		// Real time: a paused game does not hold the timer.
		Singleton.TimeMachine.PauseGame();
		timer.Resume();
		// It fires once within 2 s of resuming, and then reports that it is not running and has no
		// time left.
		Play.Until(host, () => elapsed == 1, "timer elapsed", 2f);
		Assert.False(timer.IsTimerRunning);
		Assert.Equal(0f, timer.GetTimeToEnd());

		// Game time: the scalable timer stands while the game is paused, and runs on when stopped and resumed.
		ScalableTimer scalable = new ScalableTimer();
		int scalableElapsed = 0;
		scalable.OnScalableTimeElapsed += () => scalableElapsed++;
		scalable.Start(0.3f);
		host.Wait(0.1f);
		// Started while the game is paused, the scalable timer counts nothing over 0.1 s.
		Assert.Equal(0f, scalable.GetTimePassed());
		Singleton.TimeMachine.UnpauseGame();
		host.Wait(0.1f);
		scalable.Stop();
		float passed = scalable.GetTimePassed();
		// After 0.1 s of unpaused game time it has used part of its 0.3 s span. Stop freezes that
		// value through the next wait, and Resume lets it run on to its event.
		Assert.InRange(passed, 0.01f, 0.29f);
		host.Wait(0.1f);
		Assert.Equal(passed, scalable.GetTimePassed());
		scalable.Resume();
		Play.Until(host, () => scalableElapsed == 1, "scalable timer elapsed", 2f);

		// Terminated timers end without their event.
		timer.Start(0.2f);
		scalable.Start(0.2f);
		host.Wait(0.05f);
		timer.Terminate();
		scalable.Terminate();
		host.Wait(0.3f);
		Assert.Equal(1, elapsed);
		Assert.Equal(1, scalableElapsed);
		Assert.Equal(0f, timer.GetTimeToEnd());
		Assert.Equal(0f, scalable.GetTimePassed());
	}

	[Fact]
	public void StateMachineEndsAndStartsStatesInPhasesAndInterpolatesInGameTime()
	{
		GameHost host = Play.ToMenu();
		StateMachine machine = new StateMachine(1);
		List<string> seen = new List<string>();
		machine.OnProcessStateAndPhase += desc =>
		{
			seen.Add(desc.state + " " + desc.phase);
			if (desc.state == 3 && desc.phase == StateMachine.StateMachinePhase.INIT)
			{
				machine.StateAccomplished();
			}
		};
		machine.Update();
		machine.ChangeState(1);
		machine.ChangeState(2);
		machine.Update();
		machine.StateAccomplished();
		machine.Update();
		machine.ChangeState(2, true);
		machine.ChangeState(3);
		// The expected list shows the following rules. State 1 begins at PROGRESS with no INIT,
		// and asking for state 1 again adds nothing. Leaving a state gives its DEINIT before the
		// next state's INIT. StateAccomplished brings 2 DONE. ChangeState with true re-enters
		// state 2 through DEINIT and INIT. The entries for state 3 need no Update, since the list
		// is checked right after ChangeState(3).
		Assert.Equal(new[] { "1 PROGRESS", "1 DEINIT", "2 INIT", "2 PROGRESS", "2 DONE", "2 DEINIT", "2 INIT", "2 DEINIT", "3 INIT" }, seen);
		// Calling StateAccomplished from inside the handler for 3 INIT leaves the machine in DONE.
		Assert.Equal(StateMachine.StateMachinePhase.DONE, machine.GetCurrentPhase());

		// Game time counts time and frames; a paused game counts neither.
		StateMachine.StatePhaseDesc last = new StateMachine.StatePhaseDesc();
		StateMachine clock = new StateMachine();
		clock.OnProcessStateAndPhase += desc => last = desc;
		// The predicate calls Update on every poll and never ends the wait, so the clock runs for
		// about 0.1 s.
		host.WaitUntil(() => { clock.Update(); return false; }, 0.1f);
		Assert.InRange(last.timeInState, 0.05f, 0.5f);
		// The state has counted one frame more than its current phase.
		Assert.Equal(last.framesInState, last.framesInPhase + 1);
		Singleton.TimeMachine.PauseGame();
		StateMachine.StatePhaseDesc before = last;
		host.Wait(0f);
		clock.Update();
		Assert.Equal(before.timeInState, last.timeInState);
		Assert.Equal(before.framesInState, last.framesInState);

		// One step of 0 → 10 over 1 s moves by the frame's share; once the time is out, it lands on 10.
		MathUtils.Interpolation.ValueChange step = MathUtils.Interpolation.InterpolateInGameTime(0f, 10f, 1f);
		// While the game is paused, a game-time step from 0 to 10 over 1 s returns value 0 with
		// the full 1 s left.
		Assert.Equal(new MathUtils.Interpolation.ValueChange(0f, 1f), step);
		Singleton.TimeMachine.UnpauseGame();
		host.Wait(0f);
		float dt = Singleton.TimeMachine.deltaTimeGame;
		step = MathUtils.Interpolation.InterpolateInGameTime(0f, 10f, 1f);
		// Unpaused, one frame of dt moves the value by 10 × dt and leaves 1 − dt.
		Assert.Equal(10f * dt, step._value, 4);
		Assert.Equal(1f - dt, step._timeLeft, 4);
		// From there the real-time step adds (10 − 10dt) × dt / (1 − dt) = 10dt, so the expected
		// 20dt matches a real frame time equal to dt.
		step = MathUtils.Interpolation.InterpolateInRealTime(step._value, 10f, step._timeLeft);
		Assert.Equal(20f * dt, step._value, 3);
		// With only dt / 2 left, the time runs out within this step.
		Assert.Equal(new MathUtils.Interpolation.ValueChange(10f, 0f), MathUtils.Interpolation.InterpolateInRealTime(4f, 10f, dt / 2f));
	}

	[Fact]
	public void ObjectPathsJoinParentsAndTheStopwatchLogsItsTime()
	{
		GameObject root = new GameObject("Farm");
		GameObject barn = new GameObject("Barn");
		GameObject cow = new GameObject("Cow");
		barn.transform.parent = root.transform;
		cow.transform.parent = barn.transform;
		// Each name gets the separator in front, so the path starts with ->. A given separator
		// replaces only the join before the object itself, while its ancestors keep ->. Null gives
		// an empty string.
		Assert.Equal("->Farm->Barn->Cow", DebugUtils.GetFullPathForObject(cow.transform));
		Assert.Equal("->Farm->Barn/Cow", DebugUtils.GetFullPathForObject(cow.transform, "/"));
		Assert.Equal(string.Empty, DebugUtils.GetFullPathForObject(null));

		List<string> log = new List<string>();
		Application.LogCallback listener = (condition, stackTrace, type) => log.Add(condition);
		Application.logMessageReceived += listener;
		// Disposing the stopwatch logs exactly one line: Profiled loading: followed by the
		// milliseconds and ms.
		using (new StopwatchUtil("loading"))
		{
			System.Threading.Thread.Sleep(30);
		}
		Application.logMessageReceived -= listener;
		Assert.Single(log);
		Assert.StartsWith("Profiled loading: ", log[0]);
		Assert.EndsWith("ms", log[0]);
		// The prefix is 18 characters and ms adds 2, so Substring(18, length − 20) leaves only the
		// number, which must be at least the 30 ms slept.
		Assert.InRange(double.Parse(log[0].Substring(18, log[0].Length - 20)), 30.0, 5000.0);
	}

	[Fact]
	public void DeserializeAnyVersionReadsARecordWrittenByAnotherBuildOfTheGame()
	{
		DataManager.ProfileDataManager.LevelHighscore record = new DataManager.ProfileDataManager.LevelHighscore();
		record.levelId = "level_2";
		record.highscore = 31;
		BinaryFormatter formatter = new BinaryFormatter();
		// Full assembly style writes the complete assembly name, version included, into the
		// stream.
		formatter.AssemblyFormat = FormatterAssemblyStyle.Full;
		MemoryStream written = new MemoryStream();
		formatter.Serialize(written, record);

		string name = typeof(DataManager).Assembly.FullName;
		// Latin1 maps each byte to one character and back, so replacing text in the string leaves
		// every other byte as it was.
		string data = Encoding.Latin1.GetString(written.ToArray());
		Assert.Contains(name, data);
		// Every version digit from 0 to 8 becomes 9, which gives another version of the same
		// length, so the length-prefixed name in the stream still reads correctly.
		byte[] other = Encoding.Latin1.GetBytes(data.Replace(name, Regex.Replace(name, @"Version=[\d.]+", m => Regex.Replace(m.Value, "[0-8]", "9"))));
		// The test expects DeserializeAnyVersion to read the record even though the version named
		// in the stream differs from the loaded assembly's.
		DataManager.ProfileDataManager.LevelHighscore read = (DataManager.ProfileDataManager.LevelHighscore)formatter.DeserializeAnyVersion(new MemoryStream(other));
		Assert.Equal("level_2", read.levelId);
		Assert.Equal(31, read.highscore);
	}
}
