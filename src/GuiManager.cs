/*
 * Singleton that owns the shared-scene popups and the message manager. When the shared scene
 * begins loading, it looks up each popup type, records the ones it finds and hides them instantly,
 * and any scene close fades all recorded popups out. It also exposes message helpers and measures
 * screen density from Android display metrics at init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuiManager : BaseSingletonObject
{
    public static float REFER_SCREEN_SIZE = 1536.0f;

    public static Color DefTextColor = Color.white;

	List<BasePopup> allPopups = null;
    
    public BasePopup DebugPopup { get; private set; }
    public BasePopup SummaryPopup { get; private set; }
	public BasePopup TapToContinuePopup { get; private set; }
	public BasePopup TutorialPopup { get; private set; }
    public BasePopup WatchAdsPopup { get; private set; }
    public MessageManager Messages {get; private set;}

	public float deviceDPI { get; private set; }

    public GuiManager()
    { 
		allPopups = new List<BasePopup>();

    }

    ~GuiManager()
    {

    }

    protected override void InitInternal()
    {
        base.InitInternal();
		CalculateDPI();
		Singleton.ScenesManager.OnSceneLoad += OnSceneLoad;
		Singleton.ScenesManager.OnSceneClose += OnSceneClose;
    }

    protected override void DeinitInternal()
    {
		if(Singleton.IsValid)
		{ 
			Singleton.ScenesManager.OnSceneLoad -= OnSceneLoad;
			Singleton.ScenesManager.OnSceneClose -= OnSceneClose;
		}

        base.DeinitInternal();
    }

	private void OnSceneLoad(ScenesManager.ESceneType sceneType, ScenesManager.LevelStatePhase phase)
	{   
		if(sceneType == ScenesManager.ESceneType.SCENE_SHARED 
            && phase == ScenesManager.LevelStatePhase.BEGIN)
		{ 
			// The debug popup is optional; any other popup missing from the scene is logged as an
			// error and its property is left null.
			DebugPopup = AddPopupToList(Object.FindObjectOfType<DebugPopup>(), "DebugPopup");
			SummaryPopup = AddPopupToList(Object.FindObjectOfType<SummaryPopup>(), "SummaryPopup");
			TapToContinuePopup = AddPopupToList(Object.FindObjectOfType<TapToContinuePopup>(), "TapToContinuePopup");
            TutorialPopup = AddPopupToList(Object.FindObjectOfType<TutorialPopup>(), "TutorialPopup");
			WatchAdsPopup = AddPopupToList(Object.FindObjectOfType<WatchAdsPopup>(), "WatchAdsPopup");
            Messages = Object.FindObjectOfType<MessageManager>();

			// A zero fade completes on each fader's next Update, so the popups are deactivated
			// without a visible fade.
			HideAllPopups(0.0f);
		}
	}

	private void OnSceneClose(ScenesManager.ESceneType sceneType, ScenesManager.LevelStatePhase phase)
	{ 
		// Runs for every scene type and phase, so popups start fading out whenever any scene
		// closes.
		HideAllPopups(CanvasFader.STANDARD_FADE_TIME);
	}

	private BasePopup AddPopupToList(BasePopup popup, string name)
	{ 
		if(popup == null)
		{ 
			if(name.Equals("DebugPopup") == false)
			{ 				
				DebugUtils.LogError("Can't Find " + name + " on Shared Scene");
			}

			return null;
		}
			
		allPopups.Add(popup);

		return popup;
	}

	private void HideAllPopups(float fFadeTime)
	{ 
		foreach(BasePopup popup in allPopups)
		{ 
			popup.HidePopup(fFadeTime);
		}
    }

    /// <summary>
    /// Both overloads forward to the MessageManager found during the shared-scene load, so that
    /// load must have happened first.
    /// </summary>
    public MessageTextControl ShowSimpleMessageText(string title, Color color, bool AutoHide = true, bool HideOther = false) 
    {
        return this.Messages.AddMessage(title, color, AutoHide, HideOther) ;
    }

    public MessageTextControl ShowSimpleMessageText(string title, bool AutoHide = true, bool HideOther = false)
    {
        return this.Messages.AddMessage(title, DefTextColor, AutoHide, HideOther);
    }

    public void Update()
    {
    }

    public void CalculateDPI()
    {
		// Screen.dpi is only an initial value; the Android query below replaces it.
		deviceDPI = Screen.dpi;

		AndroidJavaClass actUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject actCurrent = actUnity.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject dm = new AndroidJavaObject("android.util.DisplayMetrics");
		// Fills the DisplayMetrics object with the default display's metrics, reached through the
		// current activity's window manager.
		actCurrent.Call<AndroidJavaObject>("getWindowManager").Call<AndroidJavaObject>("getDefaultDisplay").Call("getMetrics", dm);
		// Average of horizontal and vertical density: for example, xdpi 400 and ydpi 410 give 405.
		deviceDPI = (dm.Get<float>("xdpi") + dm.Get<float>("ydpi")) * 0.5f;
    }
}
