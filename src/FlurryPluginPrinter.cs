/*
 * Flurry back end that prints plain events to the Unity console. StartSession is empty, and the
 * timed-event methods keep the base class's empty bodies, so BIManager's StartEvent and EndEvent
 * print nothing through it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlurryPluginPrinter : FlurryPluginWrapper
{

    #region Public_Methods

    public override void StartSession(string apiKey)
    {
    }

    public override void LogEvent(string eventName)
    {
        Debug.Log("Flurry LogEvent: " + eventName);
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        string parametersText = String.Empty;
        // Same format as the Fabric printer, so console lines differ only in their prefix.
        foreach (var varNvp in parameters)
        {
            parametersText += "Key = " + varNvp.Key + ", Value = " + varNvp.Value + "; ";
        }
        Debug.Log("Flurry LogEvent: " + eventName + " (" + parametersText + ")");
    }

    #endregion

}
