using UnityEngine;

public class ResizeBehaviour : MonoBehaviour 
{
    //============================================================	
    //ENUM
    //============================================================
    #region ENUM
    //============================================================
    public enum ResizeState
    { 
        IDLE = 0,
        CHANGE_SCALE = 1
    }

    public enum Progress
    {
        LINEAR = 0,
        ACCELERETED = 1,
        ACCELERATED_SLOWDOWN = 2,
        SLOWDOWN = 3
    }
    //============================================================
    #endregion
    //============================================================

    //============================================================
    //EVENTS
    //============================================================
    #region EVENTS
    //============================================================
    public delegate void MaxScaleReached(GameObject go);

    public event MaxScaleReached OnMaxScaleReached = (a) => { };

    //============================================================
    #endregion
    //============================================================

    /// <summary>
    /// Select type of resizing.
    /// </summary>
    public Progress choosenProgres;

    /// <summary>
    /// How long does it take to resize
    /// </summary>
    public float transitionTime = 0.5f;

    /// <summary>
    /// Scale before change
    /// </summary>
    public float startingScale = 1.0f;
    /// <summary>
    /// Scale after change
    /// </summary>
    public float endingScale = 2.0f;

    
    private ResizeState _currentState;

    private float _scaleProgress;

   
    private Vector3 _defaultScale3f = Vector3.zero;
    private float _newScale = 1.0f;

    private float _progressCalculated;

    /// <summary>
    /// Indicates whether the resize on start
    /// </summary>
    public bool resizeOnStart;

    /// <summary>
    /// Start to resize the object from starting scale to ending scale with defined transision value and transition time
    /// </summary>
    /// <param name="startScale">Start scale.</param>
    /// <param name="endScale">End scale.</param>
    /// <param name="time">Time.</param>
    /// <param name="progressType">Progress type.</param>
    public void StartResizing(float startScale, float endScale, float time, Progress progressType)
    {
        // The fields are overwritten even while resizing, so a call mid-resize changes the running
        // resize without restarting it.
        startingScale = startScale;
        endingScale = endScale;
        transitionTime = time;
        choosenProgres = progressType;
        // Only an idle component restarts from progress 0.
        if (_currentState == ResizeState.IDLE)
        {
            _defaultScale3f = transform.localScale;            
            _scaleProgress = 0;
            ChangeState(ResizeState.CHANGE_SCALE);
        }
    }

    /// <summary>
    /// Start the resize
    /// </summary>
    public void StartResizing()
    {
        if (_currentState == ResizeState.IDLE)
        {
            _defaultScale3f = transform.localScale;            
            _scaleProgress = 0;
            ChangeState(ResizeState.CHANGE_SCALE);
        }
    }

    void Start()
    {
        if(resizeOnStart)
        {
            // Always linear, whatever choosenProgres holds.
            StartResizing(startingScale, endingScale, transitionTime, ResizeBehaviour.Progress.LINEAR);
        }
    }

    void ChangeState(ResizeState newState)
    {
        _currentState = newState;        
    }

    // Update is called once per frame
    void Update () 
    {
        switch(_currentState)
        {
            case ResizeState.CHANGE_SCALE:

                // transitionTime 0.5 adds 2 per second, so raw progress reaches 1 after 0.5 s and
                // stays there: past 1 the slowdown curves fall back below 1.
                _scaleProgress = Mathf.Min(_scaleProgress + Time.deltaTime / transitionTime, 1.0f);

                switch(choosenProgres)
                {
                    case Progress.LINEAR:                        
                        _progressCalculated = MathUtils.Progress.Linear(_scaleProgress);                        
                        break;

                    case Progress.ACCELERETED:
                        _progressCalculated = MathUtils.Progress.Accelerated(_scaleProgress);
                        break;

                    case Progress.ACCELERATED_SLOWDOWN:
                        _progressCalculated = MathUtils.Progress.AcceleratedSlowdown(_scaleProgress);
                        break;

                    case Progress.SLOWDOWN:
                        _progressCalculated = MathUtils.Progress.Slowdown(_scaleProgress);
                        break;
                }
                
                // startingScale and endingScale are absolute values, not relative to the current
                // scale.
                _newScale = Evaluate(startingScale, endingScale, _progressCalculated);

                // All three axes get the same value, unlike PulseBehaviour, which keeps z.
                transform.localScale = new Vector3(_newScale, _newScale, _newScale);

                // The end test uses the eased value; every MathUtils.Progress function used here
                // gives 1 at a raw progress of 1, so each resize finishes.
                if (_progressCalculated >= 1)
                {
                    _scaleProgress = 0;
                    // Listeners run while the state is still CHANGE_SCALE. A StartResizing call
                    // from a handler therefore only overwrites the fields and does not restart.
                    OnMaxScaleReached(this.gameObject);
                    ChangeState(ResizeState.IDLE);
                    
                }

                break;

            case ResizeState.IDLE:

                return;

            default:
                break;
        }
    }

    float Evaluate(float startingScale, float endingScale, float pulseProgress)
    {
        return Mathf.Lerp(startingScale, endingScale, MathUtils.Progress.Linear(pulseProgress));
    }
}
