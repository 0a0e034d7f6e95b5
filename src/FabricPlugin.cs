/*
 * Fabric back end whose overrides all have empty bodies, so logged events and level calls are
 * dropped.
 */
using System.Collections.Generic;

public class FabricPlugin : FabricPluginWrapper
{

    #region Public_Methods

    public override void LogEvent(string eventName)
    {
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
    }

    #endregion

    public override void StartLevel(string levelName)
    {
    }

    public override void EndLevel(string levelName, int score)
    {
    }

}
