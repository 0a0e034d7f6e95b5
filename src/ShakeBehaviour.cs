using UnityEngine;

public class ShakeBehaviour : MonoBehaviour 
{

    //============================================================	
    //EVENTS
    //============================================================
    #region EVENTS
    //============================================================
    public delegate void BehaviourComplete();

    public event BehaviourComplete OnShakedOnceComplete = () => { };
    //============================================================
    #endregion
    //============================================================

    /// <summary>
    /// How fast Object will shake.
    /// </summary>
    public float shakeSpeed = 1.0f;
    /// <summary>
    /// How intensive will be shake.
    /// </summary>
    public float shakePower = 0.5f;

    /// <summary>
    /// The first period of cycle. THe duration of the half of the cycle period.
    /// </summary>
    public float periodStart = 2.0f;
    /// <summary>
    /// THe second period of the cycle. The duration of the second half of the cycle period.
    /// </summary>
    public float periodEnd = 2.0f;

    /// <summary>
    /// A positive value means one-shot mode. EnableShaking sets -1 for repeating mode.
    /// </summary>
    private float _fShakeDuration = -1.0f;

    bool _bShake;
    float _fTimeCounter;

    Vector3 startRotation;
	// Use this for initialization
    void Start () 
    {
        _bShake = false;
        _fTimeCounter = 0;
        startRotation = transform.localEulerAngles;

    }
	
	// Update is called once per frame
    void Update () 
    {
        if(_bShake)
        {
            _fTimeCounter += Time.deltaTime;

            // Repeating mode rests until periodStart, shakes until periodEnd, then restarts the
            // count. periodStart 1 and periodEnd 3 give 1 s of rest and 2 s of shaking.
            if(_fShakeDuration > 0)
            {
                // Swings shakePower degrees either way around z, added to the rotation taken in
                // Start.
                Vector3 newEuler = new Vector3(0, 0, Mathf.Sin(_fTimeCounter * shakeSpeed) * shakePower);
                gameObject.transform.localRotation = Quaternion.Euler(newEuler + startRotation);

                if(_fTimeCounter > (_fShakeDuration))
                {
                    gameObject.transform.localRotation = Quaternion.Euler(startRotation);
                    _bShake = false;
                    // Raised only in one-shot mode.
                    OnShakedOnceComplete();
                }
            }
            else if(_fTimeCounter > periodStart)
            {
                Vector3 newEuler = new Vector3(0, 0, Mathf.Sin(_fTimeCounter * shakeSpeed) * shakePower);
                gameObject.transform.localRotation = Quaternion.Euler(newEuler + startRotation);

                if(_fTimeCounter > periodEnd)
                {
                    _fTimeCounter = 0;
                    gameObject.transform.localRotation = Quaternion.Euler(startRotation);
                }
            }
        }
	}

    public void EnableShaking(bool bEnable)
    {
        if(bEnable)
        {
            _bShake = true;
            _fShakeDuration = -1;
        }
        else
        {
            gameObject.transform.localRotation = Quaternion.Euler(startRotation);
            _fTimeCounter = 0;
            _bShake = false;
        }
    }

    public void ShakeOnce(float fDuration)
    {
        // A duration of 0 or less leaves the component in repeating mode.
        _fShakeDuration = fDuration;

        // The counter is reset so the sine starts at zero angle.
        _fTimeCounter = 0;
        _bShake = true;
    }
}
