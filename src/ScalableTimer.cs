/*
 * Counts down game-scaled time in a coroutine hosted on Singleton.Instance, adding deltaTimeGame
 * each frame and raising OnScalableTimeElapsed once the count is reached. Stop keeps the counters
 * so Resume can continue from the same point, while Terminate also zeroes them. Neither of them
 * raises the event.
 */
using System.Collections;
using UnityEngine;

// Timer that updates itself whenever timescale changes.
public class ScalableTimer
{
    public delegate void OnScalableTimeElapsedHandler();

    /// <summary>
    /// The empty initial handler lets the coroutine invoke the event without a null check.
    /// </summary>
    public event OnScalableTimeElapsedHandler OnScalableTimeElapsed = () => { };

    private Coroutine currentTimer;

    public ScalableTimer()
    {
        IsTimerRunning = false;
        ResetTimeCounters();
    }

    public float TimeToCount { get; private set; }

    public float TimeFromStart { get; private set; }

    public bool IsTimerRunning { get; private set; }

    private void ResetTimeCounters()
    {
        if (currentTimer != null)
        {
            Singleton.Instance.StopCoroutine(currentTimer);
        }

        this.TimeToCount = 0.0f;
        this.TimeFromStart = 0.0f;
    }

    private IEnumerator UpdateScalableTimerCoroutine()
    {
        IsTimerRunning = true;

        // The test runs before any time is added, so Start(0) raises the event at once, inside the
        // Start call.
        while (TimeFromStart < TimeToCount)
        {
            TimeFromStart += Singleton.TimeMachine.deltaTimeGame;

            yield return new WaitForEndOfFrame();
        }

        IsTimerRunning = false;

        OnScalableTimeElapsed.Invoke();
    }

    public void Start(float timeToCount)
    {
        // Any running count is cancelled first, so only one coroutine advances the counters.
        StopTimerCoroutine();

        this.TimeToCount = timeToCount;
        this.TimeFromStart = 0.0f;
        currentTimer = Singleton.Instance.StartCoroutine(UpdateScalableTimerCoroutine());
    }

    private void StopTimerCoroutine()
    {
        if (IsTimerRunning)
        {
            Singleton.Instance.StopCoroutine(currentTimer);
            IsTimerRunning = false;
        }
    }

    public void Stop()
    {
        StopTimerCoroutine();
    }

    public void Resume()
    {
        // An elapsed or terminated timer has nothing left to resume.
        if (!IsTimerRunning && TimeFromStart < TimeToCount)
        {
            currentTimer = Singleton.Instance.StartCoroutine(UpdateScalableTimerCoroutine());
            IsTimerRunning = true;
        }
    }

    public void Terminate()
    {
        StopTimerCoroutine();

        ResetTimeCounters();
    }

    public float GetTimeToEnd()
    {
        float result = this.TimeToCount - this.TimeFromStart;

        // The last frame can overshoot: TimeFromStart 2.03 against TimeToCount 2 gives 0, not
        // -0.03.
        if (result < 0.0f)
        {
            result = 0.0f;
        }

        return result;
    }

    public float GetTimePassed()
    {
        return this.TimeFromStart;
    }
}
