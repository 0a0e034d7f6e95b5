using System.Collections.Generic;

/// <summary>
/// Base for analytics back ends. BIManager calls these on every registered wrapper for each
/// LogEvent.
/// </summary>
public abstract class BIWrapper
{

    #region Public_Methods

    /// <summary>
    /// Logs a simple event.
    /// </summary>
    /// <param name="eventName">Name of the event.</param>
    public abstract void LogEvent(string eventName);

    /// <summary>
    /// Logs a simple event with parameters
    /// </summary>
    /// <param name="eventName">Name of the event.</param>
    /// <param name="parameters">The parameters map.</param>
    public abstract void LogEvent(string eventName, Dictionary<string, string> parameters);

    #endregion

}
