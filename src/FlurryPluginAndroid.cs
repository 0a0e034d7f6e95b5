/*
 * Flurry back end in which every override, including StartSession and the timed-event methods, has
 * an empty body, so each call is accepted and dropped.
 */
using UnityEngine;
using System.Collections.Generic;


public class FlurryPluginAndroid : FlurryPluginWrapper
{
    public override void StartSession(string apiKey)
    {
    }

    public override void LogEvent(string eventName)
    {
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
    }

    public override void LogEvent(string eventName, bool isTimed)
    {
    }

    public override void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
    }

    public override void EndTimedEvent(string eventName)
    {
    }
}
