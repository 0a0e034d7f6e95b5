/*
 * Fans analytics events out to a list of BIWrapper back ends, and sends timed and level events to
 * single back ends. The constructor makes Flurry and Fabric printer implementations, but they join
 * the list only when InitInternal runs StartSession after AppsFlyer is set up. Before that, and
 * after DeinitInternal clears the list, every LogEvent overload does nothing. StartEvent and
 * EndEvent go straight to the Flurry field, and StartLevel and EndLevel to the Fabric field, so
 * these bypass the list and still run after deinit.
 */
using System.Collections.Generic;

using UnityEngine;

public class BIManager : BaseSingletonObject
{
    private static string TORRENOR_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

    /// <summary>
    /// The enums below serve as event names. The generic overloads pass an enum value's ToString,
    /// which is its member name, so APP_LAUNCH.APPLICATION_START is logged as "APPLICATION_START",
    /// and renaming a member changes the logged name.
    /// </summary>
    public enum APP_LAUNCH
    {
        FIRST_APPLICATION_START,
        APPLICATION_START
    }

    public enum LEVEL_PLAY
    {
        PLAY_START,
        PLAY_END
    }

    public enum MENU_LIST
    {
        FARM_SETTINGS,
        FARM_SETTINGS_QUIT,
        FARM_SETTINGS_SFX,
        FARM_SETTINGS_MUSIC
    }

    public enum MENU_MAIN
    {
        MENU_PLAY,
        MENU_SETTINGS,
        MENU_SETTINGS_SFX,
        MENU_SETTINGS_MUSIC
    }

    public enum MENU_PLAY
    {
        PLAY_SETTINGS,
        PLAY_SETTINGS_QUIT,
        PLAY_SETTINGS_SFX,
        PLAY_SETTINGS_MUSIC
    }

    public enum SUMMARY
    {
        SUMMARY_BACK,
        SUMMARY_REPEAT,
        SUMMARY_NEXT
    }

    public enum TIME_EVENT
    {
        PLAY_DURATION
    }

    public enum TUTORIAL
    {
        TUTORIAL_START,
        TUTORIAL_1ST_STEP,
        TUTORIAL_2ND_STEP,
        TUTORIAL_3RD_STEP
    }

    public enum WATCH_AD_POPUP
    {
        AD_POPUP_SHOWED,
        AD_POPUP_CONTINUE,
        AD_POPUP_BACK,
        AD_POPUP_FAILED
    }

    /// <summary>
    /// Kept as typed fields because timed and level events use methods that only the Flurry and
    /// Fabric wrapper types declare, which the BIWrapper list cannot reach.
    /// </summary>
    private FlurryPluginWrapper _flurryBAImplementation;
    private FabricPluginWrapper _fabricBAImplementation;

    private List<BIWrapper> biWrappers;

    public BIManager()
    {
        biWrappers = new List<BIWrapper>();

        _flurryBAImplementation = new FlurryPluginPrinter();
        _fabricBAImplementation = new FabricPluginPrinter();

    }

    ~BIManager()
    {
        _flurryBAImplementation = null;
    }

    protected override void InitInternal()
    {
        base.InitInternal();

        StartSession();
    }

    protected override void DeinitInternal()
    {
        biWrappers.Clear();
        base.DeinitInternal();
    }

    private void StartSession()
    {
        AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier); // do not remove
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(TORRENOR_DEV_KEY);

        // Each call adds both back ends again, so running this twice without a clear would deliver
        // every LogEvent twice to each.
        biWrappers.Add(_flurryBAImplementation);
        biWrappers.Add(_fabricBAImplementation);
    }

    public void LogEvent(string eventToLog, string parameterName, string parameterValue)
    {
        // Only one pair, so no duplicate can occur; the same dictionary instance is handed to
        // every back end in turn.
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue } };

        biWrappers.ForEach(delegate(BIWrapper biWrapper)
        {
            biWrapper.LogEvent(eventToLog, parametersDict);
        });
    }


    /// <summary>
    /// The struct constraint admits any value type, not only enums; an int 5 would be logged as
    /// "5".
    /// </summary>
    public void LogEvent<T>(T eventToLog) where T : struct
    {
        biWrappers.ForEach(delegate(BIWrapper biWrapper)
        {
            biWrapper.LogEvent(eventToLog.ToString());
        });
    }

    /// <summary>
    /// For example, LogEvent(LEVEL_PLAY.PLAY_END, "level", "3") sends "PLAY_END" with {level: 3} to
    /// each wrapper, and the Flurry printer prints "Flurry LogEvent: PLAY_END (Key = level, Value =
    /// 3; )".
    /// </summary>
    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue) where T : struct
    {
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue } };

        biWrappers.ForEach(delegate(BIWrapper biWrapper)
        {
            biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
        });
    }

    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue, string parameterName2, string parameterValue2) where T : struct
    {
        // The initializer calls Add for each pair, so passing the same name twice, or a null name,
        // throws before any back end is called.
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue }, { parameterName2, parameterValue2 } };

        biWrappers.ForEach(delegate(BIWrapper biWrapper)
        {
            biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
        });
    }

    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3) where T : struct
    {
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue }, { parameterName2, parameterValue2 }, { parameterName3, parameterValue3 } };

        biWrappers.ForEach(delegate(BIWrapper biWrapper)
        {
            biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
        });
    }

	public void StartEvent<T>(T eventToStart) where T : struct
	{
		Debug.Log ("-> Start timed event: " + eventToStart.ToString());
		// FlurryPluginPrinter does not override LogEvent(string, bool), so with the printer only
		// the Debug.Log line above shows anything.
		_flurryBAImplementation.LogEvent(eventToStart.ToString(), true);
	}

    public void StartEvent<T>(T eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3) where T : struct
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue }, { parameterName2, parameterValue2 }, { parameterName3, parameterValue3 } };
		_flurryBAImplementation.LogEventWithParameters(eventToStart.ToString(), parametersDict, true);
    }

    public void StartEvent(string eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3)
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue }, { parameterName2, parameterValue2 }, { parameterName3, parameterValue3 } };    
		_flurryBAImplementation.LogEventWithParameters(eventToStart.ToString(), parametersDict, true);    

	}

    public void StartEvent<T>(T eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2) where T : struct
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        Dictionary<string, string> parametersDict = new Dictionary<string, string>() { { parameterName, parameterValue }, { parameterName2, parameterValue2 } };

        _flurryBAImplementation.LogEventWithParameters(eventToStart.ToString(), parametersDict, true);
    }

    /// <summary>
    /// Uses the same ToString conversion as StartEvent, so an enum value started there is ended by
    /// passing that same value here.
    /// </summary>
    public void EndEvent<T>(T eventToEnd) where T : struct
	{
		Debug.Log ("-> Stop timed event: " + eventToEnd.ToString());
		_flurryBAImplementation.EndTimedEvent(eventToEnd.ToString());
	}

	public void EndEvent(string eventToEnd)
	{
		Debug.Log ("-> Stop timed event: " + eventToEnd);
		_flurryBAImplementation.EndTimedEvent(eventToEnd);
	}


	/// <summary>
	/// Goes only to the Fabric field; FabricPluginPrinter does not override StartLevel or EndLevel,
	/// so with it these calls do nothing.
	/// </summary>
	public void StartLevel(string levelName)
    {
        _fabricBAImplementation.StartLevel(levelName);
    }

    public void EndLevel(string levelName, int score)
    {
        _fabricBAImplementation.EndLevel(levelName, score);
    }

}
