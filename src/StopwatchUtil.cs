/*
 * Times a using block: the clock starts at construction, and Dispose logs the elapsed
 * milliseconds, e.g. "Profiled load: 12.34ms".
 */
using System;
using UnityEngine;
using System.Diagnostics;

public class StopwatchUtil : IDisposable
{
    string _text;
    Stopwatch _stopwatch;

    public StopwatchUtil(string text = null)
    {
        _text = text;
        _stopwatch = Stopwatch.StartNew();
    }

    public virtual void Dispose()
    {
        _stopwatch.Stop();
        UnityEngine.Debug.Log(string.Format("Profiled {0}: {1:0.00}ms", _text, _stopwatch.Elapsed.TotalMilliseconds ));
    }
}
