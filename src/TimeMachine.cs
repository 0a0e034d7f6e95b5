/*
 * Keeps real, game and physics time from a stopwatch rather than from Unity's frame time. Update
 * feeds each frame's measured delta into three scaled accumulators; timeScale drives the game and
 * physics scales and Unity's Time.timeScale; and the pause helpers lock or restore the scale. It
 * also tracks app pause gaps and a UTC base so GetRealUtcTime can add elapsed stopwatch time to
 * it. InitInternal must run before Update, since DeinitInternal drops the accumulators.
 */
using System.Diagnostics;
using UnityEngine;
using System;
using Exception = System.Exception;

public class TimeMachine : BaseSingletonObject
{
	public enum TimeMode
	{
		TIME_GAME,
		TIME_ENGINE
	}

	public enum UTCSyncState
	{
		UTC_TIME_LOCAL,
		UTC_TIME_SERWER
	}

	/// <summary>
	/// Helper class that stores three different times:
	/// - `totalTime` is a sum of all `deltaTime`-s since app start.
	/// - `currentScale` is a value that multiplies a real time.
	/// - `constantScale` is a value that multiplies a real time, but can be used for purposes other than slow-down/fast-forward, e.g. getting an X2 bonus
	/// </summary>
	private class TimeTriple
	{
		private float _currentScale = 1.0f;

		private float _constantScale = 1.0f;

		/// <param name="constantScale">Set this value to >1 or =1 if you never want a <i>current time</i> to be slower than a <i>real time</i></param>
		public TimeTriple(float constantScale)
		{
			_constantScale = constantScale;
		}

		public float totalTime = 0;
		public float deltaTime = 0;

		public float currentScale
		{
			get { return _currentScale; }
			// Stores the request already multiplied by the constant scale, so with a constant of 2
			// a request of 0.5 keeps 1.0; all three triples use 1.0, so the stored value equals
			// the request.
			set { _currentScale = value * _constantScale; }
		}

		public float constantScale
		{
			get { return _constantScale; }
			set { _constantScale = value; }
		}

		public void Update(float deltaTimeReal)
		{
			// The real triple never has its scale set, so its delta stays equal to the measured
			// delta.
			deltaTime = deltaTimeReal * _currentScale;
			totalTime += deltaTime;
		}
	}

	private TimeTriple _real = new TimeTriple(1.0f);
	private TimeTriple _game = new TimeTriple(1.0f);
	private TimeTriple _physics = new TimeTriple(1.0f);

	private const float PHYSYCS_WARMUP_SCALE = 0.02f;
	private const float EARTH_PHYSICS_SPEED = 1.0f;
	private const float WATER_PHYSICS_SPEED = 1.13f;

	private const float TIME_TO_CALL_RESTART = 300.0f;

	private float _timeScale;
	private float _fixedTimeDelta = PHYSYCS_WARMUP_SCALE;
	private float _previousTimeReal;
	private float _timeBeforePause;
	private Stopwatch stopwatchStart;

	private const float SLOWDOWN_SCALE = 0.15f;
	private bool _bPauseLock = false;

	private float _timeSinceStartupToGetServerTime;
	private DateTime _serverTimeUTC = DateTime.UtcNow;
	private bool _synchronizationInProgress;
	private bool _synchronizationIsValid = true;

	public UTCSyncState UTCTimeState { get; private set; }

	public static bool IsApideprecated {get; private set;}

	public TimeMachine()
	{
		// Starting the stopwatch here lets timeSinceStartup work before InitInternal, which
		// restarts it.
		stopwatchStart = Stopwatch.StartNew();
	}

	public int frameSinceLastUnpause { get; private set; }

	public float deltaTimeReal
	{
		get { return _real.deltaTime; }
	}

	public float deltaTimeGame
	{
		get { return _game.deltaTime; }
	}

	public float deltaTimePhysics
	{
		get { return _physics.deltaTime; }
	}

	public float totalTimeReal
	{
		get { return _real.totalTime; }
	}

	public float totalTimeGame
	{
		get { return _game.totalTime; }
	}

	public float totalTimePhysics
	{
		get { return _physics.totalTime; }
	}

	public float timeScale
	{
		get { return _timeScale; }
		set
		{
			// The frame count restarts only on a change from exactly 0 to a positive scale, that
			// is, on leaving a full stop.
			if (_timeScale == 0.0f && value > 0.0f)
				frameSinceLastUnpause = 0;

			_timeScale = value;
			_game.currentScale = _timeScale;
			_physics.currentScale = _timeScale;
			// Unity's own time scale follows the physics scale, so fixed-step physics slows or
			// stops along with game time.
			Time.timeScale = _physics.currentScale;
		}
	}

	public float timeSinceStartup
	{
		// Counts whole milliseconds, so values advance in steps of 0.001 s.
		get { return stopwatchStart.ElapsedMilliseconds / 1000.0f; }
		private set { }
	}

	public float fixedTimeDelta
	{
		get { return _fixedTimeDelta; }
		set
		{
			_fixedTimeDelta = value;
			Time.fixedDeltaTime = _fixedTimeDelta;
		}
	}

	~TimeMachine()
	{
		stopwatchStart = null;
	}

	protected override void InitInternal()
	{
		base.InitInternal();

		_real = new TimeTriple(1.0f);
		_game = new TimeTriple(1.0f);
		_physics = new TimeTriple(1.0f);

		_timeScale = 1.0f;
		_previousTimeReal = 0;
		_timeBeforePause = 0;
		stopwatchStart = Stopwatch.StartNew();
		UtcOnInitialized();
	}

	protected override void DeinitInternal()
	{
		_real = null;
		_game = null;
		_physics = null;
	
		base.DeinitInternal();
	}
	public void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			// A gap over 300 s returns early without resetting the reference time or the UTC
			// state, so after a pause at 100 s and a resume at 500 s the next Update counts the
			// whole gap as one delta.
			if (timeSinceStartup - _timeBeforePause > TIME_TO_CALL_RESTART)
			{
				return;
			}
		}
		else if (pause)
		{
			_timeBeforePause = timeSinceStartup;
		}
		// Resetting the reference here makes the next Update skip paused time: a pause at 100 s
		// and a resume at 200 s give a delta near zero rather than 100 s.
		_previousTimeReal = timeSinceStartup;

		UtcOnApplicationPause(pause);
	}

	public void Update()
	{
		// Measured from the stopwatch, so it is unaffected by Unity's time scale.
		float deltaTime = timeSinceStartup - _previousTimeReal;
		_previousTimeReal = timeSinceStartup;

		_real.Update(deltaTime);
		_game.Update(deltaTime);
		_physics.Update(deltaTime);

		frameSinceLastUnpause++;
	}

	public void StartSlowMotion()
	{
		Singleton.TimeMachine.timeScale = SLOWDOWN_SCALE;
		// 3 * 0.02 / 20 = 0.003 s per fixed step, against 0.02 s at normal speed.
		Singleton.TimeMachine.fixedTimeDelta = 3 * PHYSYCS_WARMUP_SCALE / 20.0f;
	}

	public void SetNormalTimeScale()
	{
		// Does nothing while PauseGame's lock is set; only UnpauseGame clears it.
		if (!_bPauseLock)
		{
			Singleton.TimeMachine.timeScale = 1.0f;
			Singleton.TimeMachine.fixedTimeDelta = PHYSYCS_WARMUP_SCALE;
		}
	}

	public void StopTime()
	{
		Singleton.TimeMachine.timeScale = 0.0f;
	}

	public void PauseGame()
	{
		_bPauseLock = true;
		// Setting the lock first keeps SetNormalTimeScale from resuming time until UnpauseGame
		// runs.
		Singleton.TimeMachine.timeScale = 0.0f;
	}

	public void UnpauseGame()
	{
		Singleton.TimeMachine.timeScale = 1.0f;
		Singleton.TimeMachine.fixedTimeDelta = PHYSYCS_WARMUP_SCALE;
		_bPauseLock = false;
	}

	void UtcOnInitialized()
	{
		UTCTimeState = UTCSyncState.UTC_TIME_LOCAL;
		_serverTimeUTC = DateTime.UtcNow;
		_timeSinceStartupToGetServerTime = 0.0f;
		_synchronizationInProgress = false;
		_synchronizationIsValid = true;
	}

	void UtcOnApplicationPause(bool pause)
	{
		if (pause)
		{
			UTCTimeState = UTCSyncState.UTC_TIME_LOCAL;
			if (_synchronizationInProgress)
			{
				// A sync that was under way when the app paused is marked invalid.
				_synchronizationIsValid = false;
			}
		}
		else
		{
			SynchronizeUtcTime();
		}
	}

	public void SynchronizeUtcTime()
	{
		// Returns at once while a sync is in progress; otherwise it only marks one as started.
		if(_synchronizationInProgress)
		{
			return;
		}
		_synchronizationInProgress = true;
	}

	public DateTime GetRealUtcTime()
	{
		// Adds the stopwatch seconds since the stored stamp to the stored UTC base; after init the
		// stamp is 0 and the base is the UTC time at init, so 90 s later this returns that base
		// plus 90 s.
		return _serverTimeUTC + System.TimeSpan.FromSeconds(timeSinceStartup - _timeSinceStartupToGetServerTime);
	}
}
