/// <summary>
/// Tracks an integer state and its phase, counts the frames and seconds spent in each, and reports
/// them to OnProcessStateAndPhase subscribers. Update adds game or real delta time according to
/// SetTimeMode and fires the handler with the current phase. ChangeState fires DEINIT for the old
/// state, then INIT for the new one. StateAccomplished marks the phase DONE, and the next Update
/// reports it.
/// </summary>
public class StateMachine
{
    public delegate void ProcessStateAndPhaseHandler(StatePhaseDesc statePhaseDesc);

    public enum StateMachinePhase
    {
        INIT,
        PROGRESS,
        DONE,
        DEINIT
    }

    public struct StatePhaseDesc
    {
        public int state;
        public StateMachinePhase phase;
        public int framesInState;
        public float timeInState;
        public int framesInPhase;
        public float timeInPhase;
    }

    public event ProcessStateAndPhaseHandler OnProcessStateAndPhase = (statePhaseDesc) =>
    {
        // Default empty delegate.
    };

    private StatePhaseDesc _stateAndPhase;
    private TimeMachine.TimeMode _timeMode;

    private int _initState;
    private StateMachinePhase _initPhase;

    public StateMachine(int state = 0, StateMachinePhase phase = StateMachinePhase.PROGRESS)
    {
        _initState = state;
        _initPhase = phase;
        ResetStateMachine();
    }

    public void SetTimeMode(TimeMachine.TimeMode timeMode)
    {
        _timeMode = timeMode;
    }

    public void ClearOnProcessStateAndPhase()
    {
        OnProcessStateAndPhase = (statePhaseDesc) =>
        {
        };
    }

    /// <summary>
    /// Only state and phase are restored; the time and frame counters keep their values.
    /// </summary>
    public void ResetStateMachine()
    {
        _stateAndPhase.state = _initState;
        _stateAndPhase.phase = _initPhase;
    }

    public void Update()
    {
        if (_timeMode == TimeMachine.TimeMode.TIME_GAME)
        {
            _stateAndPhase.timeInState += Singleton.TimeMachine.deltaTimeGame;
            _stateAndPhase.timeInPhase += Singleton.TimeMachine.deltaTimeGame;
            // Frames are counted only while game time advances, so a paused game freezes the frame
            // counters.
            if (Singleton.TimeMachine.deltaTimeGame > 0.0f)
            {
                _stateAndPhase.framesInState++;
                // After a state change framesInPhase trails framesInState by one: the first Update
                // gives 1 and 0, the second gives 2 and 1.
                if (_stateAndPhase.framesInState > 1)
                {
                    _stateAndPhase.framesInPhase++;
                }
            }
        }
        else
        {
            _stateAndPhase.timeInState += Singleton.TimeMachine.deltaTimeReal;
            _stateAndPhase.timeInPhase += Singleton.TimeMachine.deltaTimeReal;
            _stateAndPhase.framesInState++;
            if (_stateAndPhase.framesInState > 1)
            {
               _stateAndPhase.framesInPhase++;
            }
        }

        // Subscribers receive a copy of the struct, so they can change the machine only through
        // its methods.
        ProcessStateAndPhase(_stateAndPhase);
    }

    private void ProcessStateAndPhase(StatePhaseDesc statePhaseDesc)
    {
        OnProcessStateAndPhase(statePhaseDesc);
    }

    public void ChangeState(int newState, bool bForce = false)
    {
        if (!bForce && (_stateAndPhase.state == newState))
        {
            return;
        }

        // Phase counters reset before the DEINIT call, while the state counters still describe the
        // state being left.
        _stateAndPhase.timeInPhase = 0.0f;
        _stateAndPhase.framesInPhase = 0;
        _stateAndPhase.phase = StateMachinePhase.DEINIT;
        ProcessStateAndPhase(_stateAndPhase);

        _stateAndPhase.timeInState = 0.0f;
        _stateAndPhase.framesInState = 0;
        _stateAndPhase.state = newState;
        _stateAndPhase.phase = StateMachinePhase.INIT;
        ProcessStateAndPhase(_stateAndPhase);

        // If a handler moved the phase during INIT, for example by calling StateAccomplished, that
        // choice stands; otherwise the state proceeds to PROGRESS.
        if (_stateAndPhase.phase == StateMachinePhase.INIT)
        {
            _stateAndPhase.phase = StateMachinePhase.PROGRESS;
        }
    }

    public void StateAccomplished()
    {
        _stateAndPhase.timeInPhase = 0.0f;
        _stateAndPhase.framesInPhase = 0;
        _stateAndPhase.phase = StateMachinePhase.DONE;
    }

    public int GetCurrentState()
    {
        return _stateAndPhase.state;
    }

    public StateMachinePhase GetCurrentPhase()
    {
        return _stateAndPhase.phase;
    }
}
