/*
 * Bobs the object's local y up and down, spending half of TimeIntervalInSeconds rising and half
 * falling, timed by the game-time delta from Singleton.TimeMachine. A StateMachine holds whether
 * the object is rising, falling or idle, and its callback does the moving. Update pumps the
 * machine only while Enabled is true. EnableFloating starts and stops the motion, and it also
 * resets the timer and the state.
 */
using UnityEngine;

public class FloatingBehaviour : MonoBehaviour
{
    //============================================================	
    //ENUM
    //============================================================
    #region ENUM
    //============================================================
    private enum FloatingPhase
    {
        IDLE = 0,
        MOVE_UP = 1,
        MOVE_DOWN = 2
    }
    //============================================================
    #endregion
    //============================================================

    public bool Enabled;

    private StateMachine _stateMachine;
    /// <summary>
    /// Time spent moving in the current direction; reset on each switch and by
    /// EnableFloating(true).
    /// </summary>
    private float _fTimeLapse;

    public float TimeIntervalInSeconds = 1.0f;
    public float Amplitude = 1.0f;

    void Awake()
    {
        _stateMachine = new StateMachine((int)FloatingPhase.IDLE);
        _stateMachine.OnProcessStateAndPhase += OnProcessStateAndPhase;
    }

    void OnDestroy()
    {
        _stateMachine.OnProcessStateAndPhase -= OnProcessStateAndPhase;
        _stateMachine = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Setting Enabled directly resumes the current state without resetting the timer.
        if(Enabled)
        {
            _stateMachine.Update();

        }
    }

    public void EnableFloating(bool enable)
    {
        Enabled = enable;
        if(!enable)
        {
            // Stopping leaves the object wherever it is in the cycle.
            SetState(FloatingPhase.IDLE);
        }
        else
        {
            _fTimeLapse = 0;
            SetState(FloatingPhase.MOVE_UP);
        }
    }

    void OnProcessStateAndPhase(StateMachine.StatePhaseDesc stateDesc)
    {
        switch((FloatingPhase)stateDesc.state)
        {
            case FloatingPhase.IDLE:
                break;

            case FloatingPhase.MOVE_UP:
                if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                {
                    _fTimeLapse += Singleton.TimeMachine.deltaTimeGame;
                    // The switch happens at half the interval; the frame that reaches it does not
                    // move the object.
                    if(_fTimeLapse >= TimeIntervalInSeconds/2.0f)
                    {
                        SetState(FloatingPhase.MOVE_DOWN);
                        _fTimeLapse = 0;
                    }
                    else
                    {
                        // Division runs left to right, so this is Amplitude / T / 2. With
                        // Amplitude 1 and T 1 the object moves 0.5 units per second for 0.5 s,
                        // about 0.25 units each way.
                        float upStep = (Amplitude / TimeIntervalInSeconds/2.0f) ;
                        float newStep = upStep * Singleton.TimeMachine.deltaTimeGame;
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + newStep, transform.localPosition.z);
                    }

                    
                }
                break;

            case FloatingPhase.MOVE_DOWN:
                if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                {
                    _fTimeLapse += Singleton.TimeMachine.deltaTimeGame;
                    // Mirror of MOVE_UP with the step subtracted, so a full cycle ends near the
                    // starting height.
                    if (_fTimeLapse >= TimeIntervalInSeconds / 2.0f)
                    {
                        SetState(FloatingPhase.MOVE_UP);
                        _fTimeLapse = 0;
                    }
                    else
                    {
                        float upStep = (Amplitude / TimeIntervalInSeconds / 2.0f);
                        float newStep = upStep * Singleton.TimeMachine.deltaTimeGame;
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - newStep, transform.localPosition.z);
                    }
                }
                break;
        }
    }

    private void SetState(FloatingPhase newState)
    {
        _stateMachine.ChangeState((int)newState);
    }
}
