/*
 * Runs scene changes as a state machine. LoadScene and LoadLevel only record a target, and each
 * Update drives _stateMachine, whose phase callbacks all arrive in OnProcessStateAndPhase. A full
 * change walks PROCESS_INPUT, CURTAIN_FADE_IN, CLOSE, LOAD_ADDITIONAL, LOAD_MAIN, MERGE_SCENES and
 * CURTAIN_FADE_OUT, then returns to PROCESS_INPUT; an additive target jumps straight to LOAD_MAIN.
 * Most states finish through StateAccomplished and choose the next state in their DONE phase. Some
 * waits end outside the state callbacks: CourtainSceneIsFullyShowed, CourtainSceneIsFullyHided and
 * the sceneLoaded handler. OnSceneClose and OnSceneLoad report BEGIN and END around each unload
 * and load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesManager : BaseSingletonObject
{
    /// <summary>
    /// SCENE_NONE in _targetSceneToLoad means no request is pending.
    /// </summary>
    public enum ESceneType : int
    {
        SCENE_NONE = 0,
        SCENE_INIT,
        SCENE_COURTAIN,
        SCENE_SHARED,
        SCENE_MAIN_MENU,
        PLAY_LEVEL,
        LEVEL_GUI,
        SCENE_LEVEL_LIST
    }

    /// <summary>
    /// Listed in the order a full, non-additive change walks through them.
    /// </summary>
    private enum LoadingState : int
    {
        PROCESS_INPUT,
        CURTAIN_FADE_IN,
        CLOSE,
        LOAD_ADDITIONAL,
        LOAD_MAIN,
        MERGE_SCENES,
        CURTAIN_FADE_OUT
    }

    public enum LevelStatePhase : int
    {
        BEGIN,
        END
    }

    public delegate void LevelStateCallback(ESceneType scene, LevelStatePhase phase);

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event LevelStateCallback OnSceneLoad = (scene, phase) => { };

    public event LevelStateCallback OnSceneClose = (scene, phase) => { };


    private StateMachine _stateMachine;

    private ESceneType _currentScene;
    private ESceneType _targetSceneToLoad;
    /// <summary>
    /// The scene that was current when an additive load began; LOAD_MAIN and MERGE_SCENES restore
    /// it.
    /// </summary>
    private ESceneType _sceneBeforeAdditive;

    /// <summary>
    /// Set by CourtainSceneIsFullyHided to the curtain unload; CURTAIN_FADE_OUT waits for it to
    /// finish.
    /// </summary>
    private AsyncOperation _curtainLoadOperation;
    /// <summary>
    /// Holds the main scene load, and during CLOSE the unload of the active scene.
    /// </summary>
    private AsyncOperation _sceneLoadOperation; 

    /// <summary>
    /// Looked up after the curtain has loaded; while null, LOAD_MAIN skips the bar updates.
    /// </summary>
    private CourtainLoadingBar loadingBar;

    /// <summary>
    /// Used in the PLAY_LEVEL scene name; it stays -1 until LoadLevel sets it.
    /// </summary>
    private int _iLevelToLoad = -1;

    /// <summary>
    /// Whether CURTAIN_FADE_OUT found the curtain scene loaded and so must wait for its unload.
    /// </summary>
    private bool _courtineFounded = false;

    // --------------------------------------
    //
    // PUBLIC
    //
    // --------------------------------------

    protected override void InitInternal()
    {
        base.InitInternal();

        // Because this starts at SCENE_INIT rather than SCENE_NONE, the first request goes through
        // CURTAIN_FADE_IN and CLOSE.
        _currentScene = ESceneType.SCENE_INIT;
        _targetSceneToLoad = ESceneType.SCENE_NONE;

        _stateMachine = new StateMachine((int)LoadingState.PROCESS_INPUT);
        // The handler is attached before SetState, so any phases that change raises reach
        // OnProcessStateAndPhase.
        _stateMachine.OnProcessStateAndPhase += OnProcessStateAndPhase;
        SetState(LoadingState.PROCESS_INPUT);
    }

    protected override void DeinitInternal()
    {
        // This needs the state machine built by InitInternal, so Deinitialize is only valid after
        // Initialize.
        _stateMachine.OnProcessStateAndPhase -= OnProcessStateAndPhase;
        base.DeinitInternal();
    }

    // --------------------------------------

    public void Update()
    {
        // Nothing advances without this per-frame call, so recorded requests wait until it runs.
        _stateMachine.Update();
    }

    // --------------------------------------

    private string GetSceneName(ESceneType sceneType)
    {
        // Maps a scene type to the name used for loading, unloading and lookup.
        switch (sceneType)
        {
            case ESceneType.SCENE_SHARED:
                return "sharedScene";
            case ESceneType.SCENE_MAIN_MENU:
                return "mainMenuScene";
            case ESceneType.SCENE_COURTAIN:
                return "courtainScene";
            case ESceneType.SCENE_INIT:
                return "initScene";
            case ESceneType.PLAY_LEVEL:
                // For example, after LoadLevel(3) this yields level_3.
                return "level_" + _iLevelToLoad;
            case ESceneType.LEVEL_GUI:
                return "levelGuiScene";
            case ESceneType.SCENE_LEVEL_LIST:
                return "levelListVerticalScene";
            default:
                Debug.LogError("No souch scene defined");
                // SCENE_NONE and any unlisted value end up here and get an empty name.
                return string.Empty;
        }
    }

    // --------------------------------------

    public void LoadScene(ESceneType sceneType)
    {
        // Only the latest request is kept. PROCESS_INPUT takes it when the manager is idle. If a
        // change is already on its way to LOAD_ADDITIONAL, that state takes it instead. A request
        // made after that waits for the next PROCESS_INPUT.
        _targetSceneToLoad = sceneType;
    }

    // --------------------------------------

    public void LoadLevel(int level)
    {
        _targetSceneToLoad = ESceneType.PLAY_LEVEL;
        // The index changes at once, so GetCurrentPlayLevelIndex and the PLAY_LEVEL scene name
        // show the new level before the change starts.
        _iLevelToLoad = level;
    }

    // --------------------------------------

    public int GetCurrentPlayLevelIndex()
    {
        // During an additive load _currentScene holds the additive type until MERGE_SCENES ends,
        // so a query in that window logs the error and returns 0.
        if (_currentScene == ESceneType.PLAY_LEVEL)
        return _iLevelToLoad;

    Debug.LogError("Current scene is not play level");
    return 0;
    }

    // --------------------------------------
    //
    // PRIVATE
    //
    // --------------------------------------

    private void OnProcessStateAndPhase(StateMachine.StatePhaseDesc stateDesc)
    {
        switch ((LoadingState)stateDesc.state)
        {
            case LoadingState.PROCESS_INPUT:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                    {
                        // This state stays idle until a request arrives and never calls
                        // StateAccomplished; it leaves only through SetState.
                        if (_targetSceneToLoad != ESceneType.SCENE_NONE)
                        {
                            // Additive scenes skip the curtain, the unload and the GUI step.
                            if (IsSceneAdditive(_targetSceneToLoad) == false)
                            {
                                // With no current scene there is nothing to cover or unload, so
                                // the curtain is skipped.
                                if (_currentScene != ESceneType.SCENE_NONE)
                                    SetState(LoadingState.CURTAIN_FADE_IN);
                                else
                                    SetState(LoadingState.CLOSE);
                            }
                            else
                            {
                                // The previous scene is remembered so LOAD_MAIN can make it active
                                // again once the additive scene is loaded. The target is consumed
                                // here so PROCESS_INPUT does not pick up the same request again.
                                _sceneBeforeAdditive = _currentScene;
                                _currentScene = _targetSceneToLoad;
                                _targetSceneToLoad = ESceneType.SCENE_NONE;
                                SetState(LoadingState.LOAD_MAIN);
                            }
                        }
                    }
                }
                break;

            case LoadingState.CURTAIN_FADE_IN:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        // This state has no PROGRESS exit; it ends when CourtainSceneIsFullyShowed
                        // calls StateAccomplished.
                        SceneManager.LoadSceneAsync(GetSceneName(ESceneType.SCENE_COURTAIN), LoadSceneMode.Additive);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        // The lookup happens here, after the curtain scene has loaded, so a bar
                        // inside that scene can be found.
                        loadingBar = GameObject.FindObjectOfType<CourtainLoadingBar>();
                        SetState(LoadingState.CLOSE);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                    }
                }
                break;

            case LoadingState.CLOSE:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        if (_currentScene != ESceneType.SCENE_NONE)
                        {
                            // BEGIN is raised before the unload starts; END is raised in DEINIT,
                            // after the unload has finished.
                            OnSceneClose(_currentScene, LevelStatePhase.BEGIN);
                            // Unloads the active scene, which the previous LOAD_MAIN set to the
                            // main scene; for a level this also removes the merged GUI.
                            _sceneLoadOperation = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                    {
                        // Waits for the unload, so the close END and the cleanup follow it.
                        if (_sceneLoadOperation == null || _sceneLoadOperation.isDone)
                            _stateMachine.StateAccomplished();
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        SetState(LoadingState.LOAD_ADDITIONAL);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                        OnSceneClose(_currentScene, LevelStatePhase.END);
                        // Frees assets the unloaded scene no longer references before the next
                        // scene loads.
                        Resources.UnloadUnusedAssets();
                    }
                }
                break;

            case LoadingState.LOAD_ADDITIONAL:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        // From here on _currentScene names the scene being loaded, and any new
                        // request waits for PROCESS_INPUT.
                        _currentScene = _targetSceneToLoad;
                        _targetSceneToLoad = ESceneType.SCENE_NONE;

                        if (_currentScene == ESceneType.PLAY_LEVEL)
                        {
                            // The handler ends this state once the GUI scene reports loaded, then
                            // unsubscribes itself.
                            SceneManager.sceneLoaded += SceneManager_LevelGUILoaded;
                            SceneManager.LoadSceneAsync(GetSceneName(ESceneType.LEVEL_GUI), LoadSceneMode.Additive);
                        }
                        else
                        {
                            // Non-level scenes have no GUI scene to add.
                            _stateMachine.StateAccomplished();
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        SetState(LoadingState.LOAD_MAIN);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                    }
                }
                break;

            case LoadingState.LOAD_MAIN:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        // The scene loads additively so the curtain scene stays, and activation is
                        // held back so the bar can run first.
                        _sceneLoadOperation = SceneManager.LoadSceneAsync(GetSceneName(_currentScene), LoadSceneMode.Additive);
                        _sceneLoadOperation.allowSceneActivation = false;
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                    {
                        if (_sceneLoadOperation.isDone == false)
                        {
                            // Unity reports at most 0.9 while activation is held, so dividing by
                            // 0.9 maps that to a full bar; for example, 0.45 gives 0.5.
                            float progress = Mathf.Clamp01(_sceneLoadOperation.progress / 0.9f);

                            if (loadingBar != null)
                                loadingBar.SetLoadingBar(progress); 


                            // Activation is allowed only once loading has reached 0.9 and this
                            // phase has lasted at least 1.0 timeInPhase, so even a fast load shows
                            // the bar for a minimum time.
                            if (_sceneLoadOperation.progress == 0.9f && stateDesc.timeInPhase >= 1.0f && _sceneLoadOperation.allowSceneActivation == false)
                            {
                                _sceneLoadOperation.allowSceneActivation = true;
                            }
                        }
                        else if (_sceneLoadOperation.isDone)
                        {
                            _stateMachine.StateAccomplished();
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        // BEGIN is reported after the scene is in memory but before merging; END
                        // follows in MERGE_SCENES.
                        OnSceneLoad(_currentScene, LevelStatePhase.BEGIN);
                        SetState(LoadingState.MERGE_SCENES);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                        // After an additive load the remembered scene becomes active again; it
                        // becomes current once MERGE_SCENES has reported the load.
                        SceneManager.SetActiveScene(SceneManager.GetSceneByName(GetSceneName(IsSceneAdditive(_currentScene) ? _sceneBeforeAdditive : _currentScene)));
                    }
                }
                break;

            case LoadingState.MERGE_SCENES:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        if (_currentScene == ESceneType.PLAY_LEVEL)
                        {
                            // Moves the GUI objects into the level scene, so the CLOSE that later
                            // unloads the level removes the GUI too.
                            SceneManager.MergeScenes(SceneManager.GetSceneByName(GetSceneName(ESceneType.LEVEL_GUI)), SceneManager.GetSceneByName(GetSceneName(_currentScene)));
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                    {   
                        // MergeScenes runs synchronously, so the state ends on its first PROGRESS.
                        _stateMachine.StateAccomplished();
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        OnSceneLoad(_currentScene, LevelStatePhase.END);
                        SetState(LoadingState.CURTAIN_FADE_OUT);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                        // Restored only after END has been reported with the additive type.
                        if (IsSceneAdditive(_currentScene))
                        {
                            _currentScene = _sceneBeforeAdditive;
                        }
                    }
                }
                break;

            case LoadingState.CURTAIN_FADE_OUT:
                {
                    if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                    {
                        // An additive load never loads the curtain, so the curtain is normally
                        // absent there and the state ends on its first PROGRESS.
                        for (int i = 0; i < SceneManager.sceneCount; i++)
                        {
                            if (SceneManager.GetSceneAt(i).name == GetSceneName(ESceneType.SCENE_COURTAIN))
                            {
                                _courtineFounded = true;
                                // Cleared so that an earlier, already finished unload cannot end
                                // this wait; CourtainSceneIsFullyHided sets it anew.
                                _curtainLoadOperation = null;
                                Animator anim = GameObject.Find("Courtain").GetComponent<Animator>();
                                // Starts the hide animation; the wait lasts until
                                // CourtainSceneIsFullyHided has started the curtain unload and
                                // that unload is done.
                                anim.SetTrigger("Hide");
                            }
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                    {
                        if (_courtineFounded == true)
                        {
                            if (_curtainLoadOperation != null && _curtainLoadOperation.isDone)
                            {
                                _stateMachine.StateAccomplished();
                            }
                        }
                        else
                        {
                            _stateMachine.StateAccomplished();
                        }
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                    {
                        SetState(LoadingState.PROCESS_INPUT);
                    }
                    else if (stateDesc.phase == StateMachine.StateMachinePhase.DEINIT)
                    {
                        _courtineFounded = false;
                    }
                }
                break;
        }
    }

    // --------------------------------------

    private void SceneManager_LevelGUILoaded(Scene scene, LoadSceneMode mode)
    {
        // sceneLoaded fires for every loaded scene, so other scenes are ignored until the GUI
        // scene arrives.
        if (scene.name == GetSceneName(ESceneType.LEVEL_GUI))
        {
            SceneManager.sceneLoaded -= SceneManager_LevelGUILoaded;
            _stateMachine.StateAccomplished();
        }
    }

    /// <summary>
    /// Unloads the curtain scene and stores the operation that CURTAIN_FADE_OUT's PROGRESS checks.
    /// </summary>
    public void CourtainSceneIsFullyHided()
    {
        if (_currentScene == ESceneType.PLAY_LEVEL)
        {
                _curtainLoadOperation = SceneManager.UnloadSceneAsync(GetSceneName(ESceneType.SCENE_COURTAIN));
        }
        else
        {
                _curtainLoadOperation = SceneManager.UnloadSceneAsync(GetSceneName(ESceneType.SCENE_COURTAIN));
        }
    }

    /// <summary>
    /// Completes whatever state is current; CURTAIN_FADE_IN has no other way to end.
    /// </summary>
    public void CourtainSceneIsFullyShowed()
    {
        _stateMachine.StateAccomplished();
    }

    // --------------------------------------

    private bool IsSceneAdditive(ESceneType sceneType)
    {
        // Additive scenes load next to the current one, with no curtain and no unload.
        switch (sceneType)
        {
            case ESceneType.SCENE_SHARED:
                return true;
            case ESceneType.LEVEL_GUI:
                return true;
        }

        return false;
    }

    // ------------------------

    private void SetState(LoadingState newState)
    {
        _stateMachine.ChangeState((int)newState);
    }
}
