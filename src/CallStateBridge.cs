/*
 * Bridges Android phone-call state into Unity: on Start the single instance survives scene loads
 * and asks a native plugin, created on the Android UI thread, to watch the call state. Each state
 * then arrives as a digit string through OnCallStateChange, is turned into an ECallState and is
 * raised to subscribers of OnCallStateChangeEvent.
 */
using UnityEngine;

public class CallStateBridge : MonoBehaviour
{
    private static CallStateBridge _instance;
    private AndroidJavaObject _plugin;

    /// <summary>
    /// Starts with an empty handler, so raising the event never needs a null check, even with no
    /// subscribers.
    /// </summary>
    public event CallStateHandler OnCallStateChangeEvent = (callState) => { };
    public delegate void CallStateHandler(ECallState callState);
    public enum ECallState
    {
        CALL_STATE_IDLE = 0,
        CALL_STATE_RINGING = 1,
        CALL_STATE_OFFHOOK = 2,
    }

    public static CallStateBridge Instance
    {
        get
        {
            // Falls back to a scene search when read before Start has run; stays null if no
            // instance exists.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CallStateBridge>();
            }
            return _instance;
        }
    }

    void Start()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);

        Initialize();
    }

    public void Initialize()
    {
        // Skips a second setup while a plugin object exists and still wraps a live Java reference.
        if ((_plugin != null && _plugin.GetRawObject().ToInt32() != 0))
            return;

        var unity_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activityInstance = unity_player.GetStatic<AndroidJavaObject>("currentActivity");

        // The plugin is created inside this runnable on the UI thread, so _plugin can still be
        // null just after this method returns.
        activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            using (var pluginClass = new AndroidJavaClass("com.valvatix.plugins.callstatus.CallStatus"))
            {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("Initialize", activityInstance);
            }
        }));
    }

    public void OnCallStateChange(string state)
    {
        // Only "0", "1" and "2" map to states, matching the enum values; any other string is
        // ignored.
        switch (state)
        {
            case "0":
                OnCallStateChangeEvent(ECallState.CALL_STATE_IDLE);
                break;
            case "1":
                OnCallStateChangeEvent(ECallState.CALL_STATE_RINGING);
                break;
            case "2":
                OnCallStateChangeEvent(ECallState.CALL_STATE_OFFHOOK);
                break;
        }
    }
}
