/*
 * Hosts the game's managers on one MonoBehaviour and exposes each through a static property. Awake
 * builds every manager with its constructor. The first Update calls Initialize on them in a fixed
 * order and keeps the object across scene loads. After that, Update ticks TimeMachine,
 * ScenesManager and GuiManager each frame, and LateUpdate and OnApplicationPause reach managers
 * only while IsValid holds. OnDisable clears every static reference, after which the static
 * properties return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Singleton : MonoBehaviour
{
    // default instance of this class
    private static Singleton _instance;

    // is application quitting
    private static bool _isQuitting;

    // is initialized
    private static bool _isInitialized;

    //MANAGERS PUBLIC

    public static ScenesManager ScenesManager
    {
        get
        {
            return _scenesManagerS;
        }
    }

    public static TimeMachine TimeMachine
    {
        get
        {
            return _timeMachineS;
        }
    }

    public static EventManager EventManager
    {
        get
        {
            return _eventManagerS;
        }
    }

    public static GuiManager GuiManager
    {
        get
        {
            return _guiManagerS;
        }
    }

    public static GameManager GameManager
    {
        get
        {
            return _gameManagerS;
        }
    }

    public static DebugManager DebugManager
    {
        get
        {
            return _debugManagerS;
        }
    }

    public static BIManager BIManager
    {
        get
        {
            return _BIManagerS;
        }
    }

    public static DataManager DataManager
    {
        get
        {
            return _dataManagerS;
        }
    }

    public static ErrorHandler ErrorHandler
    {
        get
        {
            return _errorHandlerS;
        }
    }

    public static ExternalUtillsManager ExternalUtillsManager
    {
        get
        {
            return _externalUtillsManagerS;
        }
    }

    public static SoundManagerValvatix SoundManagerValvatix
    {
        get
        {
            return _soundManagerValvatixS;
        }
    }

    public static AdsManager AdsManager
    {
        get
        {
            return _adsManagerS;
        }
    }   

    //MANAGERS PRIVATE

    private ScenesManager _scenesManager;
    /// <summary>
    /// Each manager is held twice: an instance field for this object's own calls, and a static copy
    /// behind the public property.
    /// </summary>
    private static ScenesManager _scenesManagerS = null;

    private TimeMachine _timeMachine;
    private static TimeMachine _timeMachineS = null;

    private EventManager _eventManager;
    private static EventManager _eventManagerS = null;

    private GuiManager _guiManager;
    private static GuiManager _guiManagerS = null;

    private GameManager _gameManager;
    private static GameManager _gameManagerS = null;

    private DebugManager _debugManager;
    private static DebugManager _debugManagerS = null;

    private BIManager _BIManager;
    private static BIManager _BIManagerS = null;

    private DataManager _dataManager;
    private static DataManager _dataManagerS = null;

    private ErrorHandler _errorHandler;
    private static ErrorHandler _errorHandlerS = null;

    private ExternalUtillsManager _externalUtillsManager;
    private static ExternalUtillsManager _externalUtillsManagerS = null;

    private SoundManagerValvatix _soundManagerValvatix;
    private static SoundManagerValvatix _soundManagerValvatixS = null;

    private AdsManager _adsManager;
    private static AdsManager _adsManagerS = null;

    /// <summary>
    /// False until the first Update has initialized the managers, and false again after OnDisable.
    /// </summary>
    public static bool IsValid { get { return (_isQuitting == false && _instance != null && _isInitialized); } }

    public static Singleton Instance { get { return _instance; } }

    // --------------------------------------

    private void Awake()
    {

        // Each Awake replaces _instance and, through Create, every static manager.
        _instance = this;
        _isQuitting = false;
        _isInitialized = false;
        // Create only constructs the managers; Initialize waits for the first Update, so code that
        // runs earlier sees them constructed but not initialized.
        Create();

    }
    // -------------------------
    //MANAGERS CREATION
    // -------------------------

    private void Create()
    {
        // Create all the managers here in proper ORDER
        Debug.Log("Create Singleton");
      
        _timeMachine = new TimeMachine();
        _timeMachineS = _timeMachine;

        _scenesManager = new ScenesManager();
        _scenesManagerS = _scenesManager;

        _eventManager = new EventManager();
        _eventManagerS = _eventManager;

        _guiManager = new GuiManager();
        _guiManagerS = _guiManager;

        _gameManager = new GameManager();
        _gameManagerS = _gameManager;

        _debugManager = new DebugManager();
        _debugManagerS = _debugManager;

        _errorHandler = new ErrorHandler();
        _errorHandlerS = _errorHandler;

        _externalUtillsManager = new ExternalUtillsManager();
        _externalUtillsManagerS = _externalUtillsManager;

        _soundManagerValvatix = new SoundManagerValvatix();
        _soundManagerValvatixS = _soundManagerValvatix;

        _BIManager = new BIManager();
        _BIManagerS = _BIManager;

        _dataManager = new DataManager();
        _dataManagerS = _dataManager;

        _adsManager = new AdsManager();
        _adsManagerS = _adsManager;

    }

    // MANAGERS INITIALIZE
    public void Initialize()
    {
        Debug.Log("Initialize Singleton");

        // Must run before any tick, because ScenesManager.Update uses the state machine that
        // ScenesManager.Initialize creates.
        _timeMachine.Initialize();
        _scenesManager.Initialize();
        _eventManager.Initialize();
        _guiManager.Initialize();
        _gameManager.Initialize();
        _debugManager.Initialize();

        _errorHandler.Initialize();
        _externalUtillsManager.Initialize();
        _BIManager.Initialize();
        _soundManagerValvatix.Initialize();
        _adsManager.Initialize();
        _dataManager.Initialize();

    }

    // --------------------------------------

    private void Update()
    {
        if(!_isInitialized)
        {
            // Initialization happens on the first frame rather than in Awake, and the managers are
            // not ticked on that frame.
            Initialize();
            _isInitialized = true;
            DebugUtils.Log("Singleton initialized");
            // Moves the object out of its scene, so ScenesManager unloading the active scene does
            // not destroy it.
            DontDestroyOnLoad(gameObject);
        }else {
            // Only these three managers get a per-frame tick; a scene request made this frame is
            // handled by the ScenesManager tick.
            _timeMachine.Update();
            _scenesManager.Update();
            _guiManager.Update();
        }
    }
    // --------------------------------------

    void FixedUpdate()
    {

    }

    // --------------------------------------

    private void LateUpdate()
    {
        // Skips the frames before initialization and everything after OnDisable.
        if (IsValid == false)
            return;

        _gameManager.LateUpdate();
    }

    // --------------------------------------

    private void OnGUI()
    {

    }

    // --------------------------------------

    private void OnApplicationPause(bool focus)
    {
        // Unity passes true when the application pauses and false when it resumes; TimeMachine
        // receives both.
        if (IsValid == false)
            return;

        if (focus)

            _timeMachine.OnApplicationPause(focus);

        else

            _timeMachine.OnApplicationPause(focus);

    }
    // --------------------------------------

    private void OnApplicationFocus(bool focus)
    {

    }

    // --------------------------------------

    private void OnApplicationQuit()
    {
        if (IsValid == false)
            return;
    }

    // --------------------------------------

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        Debug.Log("Notification OPENED !!!");
    }

    // --------------------------------------

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    // --------------------------------------
    //MANAGERS DEINIT
    // --------------------------------------

    // Deinit all the managers here in proper order
    public void Deinitialize()
    {        
        Debug.Log("Deinitialize Singleton");

        _timeMachine.Deinitialize();
        _scenesManager.Deinitialize();
        _guiManager.Deinitialize();
        _eventManager.Deinitialize();
        _debugManager.Deinitialize();
        _errorHandler.Deinitialize();
        _externalUtillsManager.Deinitialize();
        _BIManager.Deinitialize();
        _soundManagerValvatix.Deinitialize();
        _adsManager.Deinitialize();

        // While the object stays active, the next Update runs Initialize again.
        _isInitialized = false;
    }

    // --------------------------------------

    private void DestroyObjects()
    {
        // Destroy objects here.

        _timeMachineS = null;
        _timeMachine = null;

        _scenesManagerS = null;
        _scenesManager = null;

        _eventManagerS = null;
        _eventManager = null;

        _dataManagerS = null;
        _dataManager = null;

        _guiManager = null;
        _guiManagerS = null;

        _debugManager = null;
        _debugManagerS = null;

        _errorHandlerS = null;
        _errorHandler = null;

        _externalUtillsManagerS = null;
        _externalUtillsManager = null;

        _BIManagerS = null;
        _BIManager = null;

        _soundManagerValvatix = null;
        _soundManagerValvatixS = null;

        _adsManager = null;
        _adsManagerS = null;
    }

    // --------------------------------------

    private void OnDisable()
    {
        // Unity calls OnDisable when the component is disabled or destroyed, including on quit, so
        // IsValid turns false in all those cases.
        _isQuitting = true;
        // After this every static manager property returns null, so code that runs later has to
        // check IsValid or null.
        DestroyObjects();
        _instance = null;
        Debug.Log("Singleton Destroyed");
    }

    // --------------------------------------
}
