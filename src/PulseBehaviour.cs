using UnityEngine;
using System.Collections;

public class PulseBehaviour : MonoBehaviour 
{
    //============================================================	
    //ENUM
    //============================================================
    #region ENUM
    //============================================================
    public enum PulseState
    { 
        IDLE = 0,
        INCREASE_SCALE = 1,
        DECREASE_SCALE = 2
    }

    public enum ScalingMode
    {
        relative = 0, //as a multiple of start scale
        absolute = 1
    }
    //============================================================
    #endregion
    //============================================================



    //============================================================	
    //EVENTS
    //============================================================
    #region EVENTS
    //============================================================
    
    public delegate void PulseMaxScaleReached(GameObject go);

    public event PulseMaxScaleReached OnPulseMaxScaleReached = (a) => { };

    //============================================================
    #endregion
    //============================================================

    /// <summary>
    /// Start pulsing when GO is enabled
    /// </summary>
    [Header ("Start when object is active, with delay")]
    public bool autostart = false;
    /// <summary>
    /// Delay in seconds when game object is enabled to start pulse
    /// </summary>
    public float autostartDelay;

    /// <summary>
    /// How many cylces of pulse sholud be done before put idle. Doesnt work if infinite pulse enabled;
    /// </summary>
    public int howManyCycles = 0;

    /// <summary>
    /// Time needed to increase size of object from starting object scale.
    /// </summary>
    public float increasingTime = 0.5f;
    /// <summary>
    /// Time needed to decrease size of object after reaching end scale.
    /// </summary>
    public float decreasingTime = 0.5f;

    /// <summary>
    /// Starting scale of traget GameObject.
    /// </summary>
    public float startingScale = 1.0f;
    /// <summary>
    /// End scale of target object.
    /// </summary>
    public float endingScale = 2.0f;

    public ScalingMode scalingMode = ScalingMode.absolute;

    
    private float _fStartingScale;
    private float _fEndingScale;

    private PulseState _currentState;

    private float _pulseProgress;

    [Header ("If pulse infinite")]
    /// <summary>
    /// Enables infinite scaling of object with defined by user settings.
    /// </summary>
    public bool pulseInfinite = true;
    
    private Vector3 _defaultScale3f = Vector3.zero;
    private float _newScale = 1.0f;

    private bool _bGoToIdle = false;

	// Use this for initialization
    void Awake ()
    {
        // Scales are fixed here, so changing scalingMode, startingScale or endingScale after Awake
        // has no effect. Relative mode multiplies by the x scale only.
        _defaultScale3f = transform.localScale;
        switch(scalingMode)
        {
            case ScalingMode.absolute:
                _fStartingScale = startingScale;
                _fEndingScale = endingScale;
                break;

            case ScalingMode.relative:
                _fStartingScale = startingScale * transform.localScale.x;
                _fEndingScale = endingScale * transform.localScale.x;
                break;
        }
	}

    void OnEnable()
    {
        if(autostart)
        {
            // Coroutines stop when the object is disabled, so each enable schedules a fresh
            // delayed start.
            StartCoroutine(Autostart());
        }
    }

    void OnDisable()
    {
        // This only requests a stop. Update does not run while the object is disabled.
        if (autostart)
        {
            EnablePulsing(false);
        }
    }

    IEnumerator Autostart()
    {
        yield return new WaitForSeconds(autostartDelay);
        EnablePulsing(true);
    }

    public PulseState GetPulseState()
    {
        return _currentState;
    }

    public void EnablePulsing(bool bEnable)
    {
        if(bEnable)
        {
            _bGoToIdle = false;
            // Only a pulse starting from IDLE captures the scale to return to. Re-enabling
            // mid-pulse just cancels a pending stop.
            if (_currentState == PulseState.IDLE)
            {
                _defaultScale3f = transform.localScale;
                _pulseProgress = 0;
                ChangeState(PulseState.INCREASE_SCALE);
            }
            

        }
        else
        {
            
            // The stop is deferred. The pulse keeps going until it crosses the scale captured at
            // start, so it does not jump, or at the latest until its cycle ends.
            _bGoToIdle = true;
        }
    }

    void ChangeState(PulseState newState)
    {
        _currentState = newState;        
    }

    // Update is called once per frame
    void Update () 
    {
        switch(_currentState)
        {
            case PulseState.INCREASE_SCALE:


                // increasingTime 0.5 adds 2 per second, so progress reaches 1 after 0.5 s.
                // Mathf.Lerp clamps t, so overshooting past 1 does not exceed the end scale.
                _pulseProgress += Time.deltaTime / increasingTime;
                _newScale = Evaluate(_fStartingScale, _fEndingScale, _pulseProgress);


                if (_bGoToIdle)
                {
                    // A negative product means the default x scale lies between the current and
                    // the next scale, so this step would pass it.
                    if ((_newScale - _defaultScale3f.x) * (transform.localScale.x - _defaultScale3f.x) < 0)
                    {
                        transform.localScale = _defaultScale3f;
                        ChangeState(PulseState.IDLE);
                        return;
                    }
                }

                // Only the x and y scale change. The z scale keeps its value.
                transform.localScale = new Vector3(_newScale, _newScale, transform.localScale.z);

                if (_pulseProgress >= 1)
                {
                        // Raised once per cycle, at the peak before shrinking.
                        OnPulseMaxScaleReached(this.gameObject);
                        _pulseProgress = 0;                        
                        ChangeState(PulseState.DECREASE_SCALE);
                    
                }
                
                break;

            case PulseState.DECREASE_SCALE:

                _pulseProgress += Time.deltaTime / decreasingTime;
                _newScale = Evaluate(_fStartingScale, _fEndingScale, 1.0f - _pulseProgress);

                if (_bGoToIdle)
                {
                    // Uses <= so that landing exactly on the default also stops. A default outside
                    // the pulse's scales is never crossed, so the end of the cycle stops too.
                    if ((_newScale - _defaultScale3f.x) * (transform.localScale.x - _defaultScale3f.x) <= 0 || _pulseProgress >= 1)
                    {
                        transform.localScale = _defaultScale3f;
                        ChangeState(PulseState.IDLE);
                        return;
                    }
                    
                }

                transform.localScale = new Vector3(_newScale, _newScale, transform.localScale.z);

                if (_pulseProgress >= 1)
                {
                    _pulseProgress = 0;
                    if(!pulseInfinite)
                    {
                        // Counts completed shrink halves. Reaching 0 stops and sets pulseInfinite,
                        // so later starts pulse without limit unless it is cleared again.
                        howManyCycles--;
                        if(howManyCycles <= 0)
                        {
                            ChangeState(PulseState.IDLE);
                            pulseInfinite = true;
                        }
                        else
                        {
                            ChangeState(PulseState.INCREASE_SCALE);
                        }
                    }
                    else
                    {
                        ChangeState(PulseState.INCREASE_SCALE);
                    }
                    
                }
                break;

            case PulseState.IDLE: 
                // A stop request made while idle is dropped here.
                _bGoToIdle = false;                
                return;

            default:
                break;
        }
	}

    virtual protected float Evaluate(float startingS, float endingS, float pulseProgress)
    {
        // Virtual so subclasses can reshape the curve between the two scales.
        return Mathf.Lerp(startingS, endingS, MathUtils.Progress.Linear(pulseProgress));
    }
}
