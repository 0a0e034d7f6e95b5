using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds session start and timed events to BIWrapper. BIManager sends StartEvent and EndEvent only
/// through this type. Every default body does nothing, so a subclass overrides just what its back
/// end supports.
/// </summary>
public abstract class FlurryPluginWrapper : BIWrapper
{

    #region Public_Methods

    /// <summary>
    /// Start a session.
    /// <param name="apiKey">API key</param>
    /// </summary>
    public virtual void StartSession(string apiKey)
    {

    }

    /// <summary>
    /// Logs a timed event.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="isTimed">Is timed.</param>
    public virtual void LogEvent(string eventName, bool isTimed)
    {
    }

    /// <summary>
    /// Logs a timed event with parameters.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="parameters">The parameters map.</param>
    /// <param name="isTimed">Is timed.</param>
    public virtual void LogEventWithParameters(string eventName, Dictionary<string, string> parameters,
        bool isTimed)
    {
    }

    /// <summary>
    /// Ends a timed event.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    public virtual void EndTimedEvent(string eventName)
    {
    }

    #endregion

}
