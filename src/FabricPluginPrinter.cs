/*
 * Fabric back end that writes events to the Unity console; level calls keep the base class's empty
 * bodies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FabricPluginPrinter : FabricPluginWrapper
{

    #region Public_Methods

    public override void LogEvent(string eventName)
    {
        Debug.Log("Fabric LogEvent: " + eventName);
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        string parametersText = String.Empty;
        // Pairs {a: 1, b: 2} give "Key = a, Value = 1; Key = b, Value = 2; "; a null dictionary
        // throws here.
        foreach (var varNvp in parameters)
        {
            parametersText += "Key = " + varNvp.Key + ", Value = " + varNvp.Value + "; ";
        }
        Debug.Log("Fabric LogEvent: " + eventName + " (" + parametersText + ")");
    }

    #endregion

}
