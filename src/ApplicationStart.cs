/*
 * Boots the application from its first scene. On a first run it sets the frame rate and sleep
 * timeout and instantiates the singleton prefab; otherwise it deinitializes the existing
 * singleton. Once Singleton.IsValid, Update shows the logos and requests the shared scene once.
 * The load callback then refreshes the profile and loads the main menu.
 */
using UnityEngine;

public class ApplicationStart : MonoBehaviour
{
    public GameObject SingletonGORef;
    public CanvasFader logosGraphics;

    private bool _bFirstInit = false;
    private bool _bSharedSceneIsLoading = false;

    private void Awake()
    {     
        // The logos start hidden with no fade and appear only when loading begins.
        logosGraphics.Hide(0.0f);
    }

    // Use this for initialization
    void Start ()
    {
        // Is true only when no valid singleton exists yet.
        _bFirstInit = Singleton.IsValid == false;
        
        if (_bFirstInit == false)
        {
            Singleton.Instance.Deinitialize();
        }        

        if (_bFirstInit)
        {
            StartApplication();            
            Instantiate(SingletonGORef);
        }
    }

    void OnDestroy()
    {
    }

    public void StartApplication()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        // Sets the time, in seconds, before the screen is allowed to sleep.
        Screen.sleepTimeout = 120;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (Singleton.IsValid == false)
        {
            return;
        }

        // This flag ensures the shared scene is requested only once, even though Update keeps
        // running.
        if (_bSharedSceneIsLoading == false)
        {
            logosGraphics.Show(1.0f);
            Singleton.ScenesManager.OnSceneLoad += OnSceneLoad;
            Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_SHARED);
            _bSharedSceneIsLoading = true;
        }
    }

    void OnSceneLoad(ScenesManager.ESceneType sceneType, ScenesManager.LevelStatePhase phase)
    {
        if (sceneType == ScenesManager.ESceneType.SCENE_SHARED)
        {
            // Unsubscribes before the next load, so the main-menu load does not re-enter this
            // handler.
            Singleton.ScenesManager.OnSceneLoad -= OnSceneLoad;
            Singleton.DataManager.ProfileManager.ForceRefreshProfile();
            Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_MAIN_MENU);
        }
    }
}
