using UnityEngine;
using UnityEngine.UI;

public class PulseUIAlphaBehaviour : MonoBehaviour 
{
    public float durationTime;
    public bool loop;

    public AnimationCurve effectCurve;

    public bool playOnAwake;
    float _fTimeCounter;

    bool _bIsPlaying;

    float _fBaseAlpha = 1.0f;

	// Use this for initialization
    void Start () 
    {
        // The curve output multiplies this captured alpha, so a curve value of 1 restores the
        // original alpha.
        _fBaseAlpha = GetComponent<Graphic>().color.a;
        if(playOnAwake)
        {
            EnableEffect(true);
        }
	}

    public void EnableEffect(bool bEnable)
    {
        if(bEnable)
        {
            _fTimeCounter = 0; 
            _bIsPlaying = true;
        }
        else
        {
            // Jumps to the end and runs Update at once, applying the curve value at 1 within this
            // call, then stops, looping or not.
            _bIsPlaying = true;
            _fTimeCounter = durationTime;
            Update();
            _bIsPlaying = false;
        }
    }
	
	// Update is called once per frame
    void Update () 
    {
        if(!_bIsPlaying)
        {
            return;
        }

        _fTimeCounter += Singleton.TimeMachine.deltaTimeReal;

        float xVariable = 1.0f;
        // A durationTime of 0 or less samples the curve at 1 every frame.
        if(_fTimeCounter < durationTime)
        {
            xVariable = _fTimeCounter / durationTime;   
        }
        float yVariable = effectCurve.Evaluate(xVariable);

        Color tempColor = GetComponent<Graphic>().color;

        tempColor.a = yVariable * _fBaseAlpha;

        GetComponent<Graphic>().color = tempColor;

        if(_fTimeCounter >= durationTime)
        {
            if(loop)
            {
                _fTimeCounter = 0;
            }
            else
            {
                _bIsPlaying = false;
            }
        }
	}
}
