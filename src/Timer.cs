/*
 * Counts down in a coroutine hosted on Singleton.Instance, adding deltaTimeReal each frame, and
 * raises OnTimeElapsed when the count is reached. Pause and Resume only toggle a flag the
 * coroutine reads, so the coroutine keeps running while paused. Start restarts from zero, and
 * Terminate cancels the count and zeroes it without raising the event.
 */
using System.Collections;
using UnityEngine;

// Basic timer that lasts exactly the amount of seconds assigned to Start() function. Shouldn't be affected by timescale changes.
public class Timer
{
    public delegate void OnTimeElapsedHandler();

    public event OnTimeElapsedHandler OnTimeElapsed = () => { };

    private Coroutine currentTimer;

    public Timer()
    {
        IsTimerRunning = false;
        IsTimerPaused = false;
        ResetTimeCounters();
    }

    public float TimeToCount { get; private set; }

    public float TimeFromStart { get; private set; }

    public bool IsTimerRunning { get; private set; }

    public bool IsTimerPaused { get; private set; }

    private void ResetTimeCounters()
    {
        this.TimeToCount = 0.0f;
        this.TimeFromStart = 0.0f;
    }

    private IEnumerator UpdateTimerCoroutine()
    {
        IsTimerRunning = true;

        while (TimeFromStart < TimeToCount)
        {
            // A paused timer still yields each frame, so Resume continues without restarting the
            // coroutine.
            if (!IsTimerPaused)
            {
                TimeFromStart += Singleton.TimeMachine.deltaTimeReal;
            }

            yield return new WaitForEndOfFrame();
        }

        // Completion clears the pause flag along with the running flag, leaving the timer idle.
        IsTimerPaused = false;
        IsTimerRunning = false;
        
        OnTimeElapsed.Invoke();
    }

    public void Start(float timeToCount)
    {
        IsTimerPaused = false;

        StopTimerCoroutine();
        TimeToCount = timeToCount;
        TimeFromStart = 0.0f;
        currentTimer = Singleton.Instance.StartCoroutine(UpdateTimerCoroutine());
    }

    private void StopTimerCoroutine()
    {
        if (IsTimerRunning)
        {
            if (currentTimer != null)
            {
                Singleton.Instance.StopCoroutine(currentTimer);
                currentTimer = null;
            }
            IsTimerRunning = false;
        }
    }

    public void Pause()
    {
        IsTimerPaused = true;
    }

    public void Resume()
    {
        IsTimerPaused = false;
    }

    public void Terminate()
    {
        // Counters are zeroed first; stopping does not raise OnTimeElapsed.
        ResetTimeCounters();
        StopTimerCoroutine();
    }

    /// <summary>
    /// Clamped at zero, since the last frame can push TimeFromStart past TimeToCount.
    /// </summary>
    public float GetTimeToEnd()
    {
        float result = TimeToCount - TimeFromStart;

        if (result < 0.0f)
        {
            result = 0.0f;
        }

        return result;
    }
}
