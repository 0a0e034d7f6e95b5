/*
 * Animates a UI object from the start helper's position to the end helper's over moveTime seconds,
 * setting the graphic's alpha from a curve, optionally after an initial delay and optionally
 * looping. A StateMachine holds the current MovePattern as an int, and its OnProcessStateAndPhase
 * callback drives every transition. FixedUpdate pumps the machine only after the first activation.
 * Start must run before StartMoveing, because Start creates the state machine that SetState uses.
 * Without repeat, a run ends by raising OnEndReached and resting in IDLE.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkUI : MonoBehaviour
{
    //============================================================	
    //EVENTS
    //============================================================
    #region EVENTS
    //============================================================
    public delegate void EndReached(GameObject go);
    /// <summary>
    /// Starts with an empty handler, so raising the event with no subscribers does not throw.
    /// </summary>
    public event EndReached OnEndReached = (a) => { };
    //============================================================
    #endregion
    //============================================================

    //============================================================	
    //ENUM
    //============================================================
    #region ENUM
    //============================================================
    public enum MovePattern
    { 
        IDLE = 0,
        INIT_DELAY = 1,
        MOVE = 2,
        /// <summary>
        /// Repeat-only state: snaps back to the start position, then waits interwal seconds before
        /// the next MOVE.
        /// </summary>
        BACK_ON_START_AND_WAIT = 3
    }
    //============================================================
    #endregion
    //============================================================


    //============================================================
    //HEADR
    //============================================================
    #region HEADER
    //============================================================
    private StateMachine _stateMachine;
    //============================================================
    #endregion
    //============================================================

    private bool initialized;

    /// <summary>
    /// The image of animation
    /// </summary>
    public Image blinkGraphic;

    /// <summary>
    /// start position of the movement
    /// </summary>
    public GameObject startPositionHelper;
    /// <summary>
    /// end position of the movement
    /// </summary>
    public GameObject endPositionHelper;

    /// <summary>
    /// How long will transition from start position to end position take
    /// </summary>
    public float moveTime;
    /// <summary>
    /// If set to <c>true</c> activate on start.
    /// </summary>
    public bool activateOnStart = false;
    /// <summary>
    /// the time after witch Effect will start, metter only if ActivateOnSTart is true
    /// </summary>
    public float initialDelay;

    /// <summary>
    /// If set to <c>true</c> after one loop will repeat again
    /// </summary>
    public bool repeat = false;
    /// <summary>
    /// Pause in seconds between loops when repeat is set, measured in BACK_ON_START_AND_WAIT.
    /// </summary>
    public float interwal;

    /// <summary>
    /// How the alpha of shaking UI should evoluate over time, alpha will be at start on end position
    /// </summary>
    public AnimationCurve BlinkAlphaOverLifetime = new AnimationCurve();

    void Start()
    {
        _stateMachine = new StateMachine((int)MovePattern.IDLE);
        _stateMachine.OnProcessStateAndPhase += StateMachine_OnProcessStateAndPhase;
        // Places the object at the start point even before it is activated.
        transform.position = startPositionHelper.transform.position;

        if (activateOnStart)
        {
            // With activateOnStart the run begins in INIT_DELAY, so initialDelay applies;
            // StartMoveing skips the delay unless withDelay is set.
            SetState(MovePattern.INIT_DELAY);
            initialized = true;
        }
    }


    void OnDestroy()
    {
        if (_stateMachine != null)
        {
            _stateMachine.OnProcessStateAndPhase -= StateMachine_OnProcessStateAndPhase;
        }

        _stateMachine = null;
    }

    /// <summary>
    /// Start move object according to set parameters
    /// </summary>
    /// <param name="withDelay">MOve with delay</param>
    public void StartMoveing(bool withDelay = false)
    {
        if (withDelay)
        {
            SetState(MovePattern.INIT_DELAY);
        }
        else
        {
            SetState(MovePattern.MOVE);
        }

        // Until this is set, FixedUpdate never calls the state machine, so no state is processed.
        initialized = true;
        
    }

    /// <summary>
    /// Runs on the physics step, so the animation advances at the fixed timestep rather than per
    /// rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        if (initialized)
        {
            _stateMachine.Update();
        }
    }

    void StateMachine_OnProcessStateAndPhase(StateMachine.StatePhaseDesc stateDesc)
    {
        switch((MovePattern)stateDesc.state)
        {
            case MovePattern.INIT_DELAY:
                if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                {
                    // Compared against time spent in the current phase; once it reaches
                    // initialDelay the object starts moving.
                    if (stateDesc.timeInPhase >= initialDelay)
                    {
                        SetState(MovePattern.MOVE);
                    }
                }
                break;

            case MovePattern.MOVE:
                if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                {
                    // Normalised progress. For example, moveTime 2 and 0.5 s into the phase gives
                    // 0.25: a quarter of the way along, with the curve's value at 0.25.
                    float localProgress = stateDesc.timeInPhase / moveTime;
                    // Clamping caps overshoot at exactly 1, which the equality test below relies
                    // on to finish the move.
                    localProgress = Mathf.Clamp01(localProgress);
                    if (blinkGraphic != null)
                    {
                        Color newColor = blinkGraphic.color;
                        newColor.a = BlinkAlphaOverLifetime.Evaluate(localProgress);
                        blinkGraphic.color = newColor;
                    }
                    
                    transform.position = Vector3.Lerp(startPositionHelper.transform.position, endPositionHelper.transform.position, localProgress);

                    // Ends the move only once the object sits on the end point and the alpha has
                    // taken the curve's value at 1.
                    if (localProgress == 1)
                    {
                        _stateMachine.StateAccomplished();
                    }
                }
                else if (stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                {
                    // With repeat the object loops; otherwise listeners are told the end was
                    // reached and the machine rests in IDLE.
                    if (repeat)
                    {
                        SetState(MovePattern.BACK_ON_START_AND_WAIT);
                    }
                    else
                    {
                        OnEndReached(this.gameObject);
						SetState(MovePattern.IDLE);

                    }
                }
                break;

            case MovePattern.BACK_ON_START_AND_WAIT:
                
                if (stateDesc.phase == StateMachine.StateMachinePhase.INIT)
                {
                    // Snaps back as the waiting state begins, so the next move starts from the
                    // start point.
                    transform.position = startPositionHelper.transform.position;
                }
                else if (stateDesc.phase == StateMachine.StateMachinePhase.PROGRESS)
                {
                    // Uses time in the whole state rather than in the phase. After interwal
                    // seconds the state is marked accomplished, and its DONE branch restarts MOVE.
                    if (stateDesc.timeInState >= interwal)
                    {
                        _stateMachine.StateAccomplished();
                    }
                }
                else if(stateDesc.phase == StateMachine.StateMachinePhase.DONE)
                {
					SetState(MovePattern.MOVE);
                }
                
                break;

            case MovePattern.IDLE:
                break;
        }
    }

    /// <summary>
    /// Goes to start position.
    /// </summary>
    public void GoOnStartPosition()
    {
        transform.position = startPositionHelper.transform.position;
    }

    private void SetState(MovePattern newState)
    {
        // Casts the enum to the int id that the StateMachine stores.
        _stateMachine.ChangeState((int)newState, true);
    }

}
