/*
 * Makes a sprite's alpha rise from 0 to 1 and fall back, taking fPulsePeriodTime each way in real
 * time from Singleton.TimeMachine, until disabled. The colour and its default are read in Start,
 * so EnablePulse(false) restores the sprite's starting colour.
 */
using UnityEngine;

public class PulseAlphaBehaviour : MonoBehaviour
{
    //============================================================	
    //ENUM
    //============================================================
    #region ENUM
    //============================================================
    public enum PulseState
    {
        IDLE = 0,
        SHOWING = 1,
        HIDING = 2,

    }
    //============================================================
    #endregion
    //============================================================
    float _fProgress;

    public float fPulsePeriodTime = 1.0f;

    PulseState _currentState;

    Color _curreentColor;
    Color _defaultColor;

	// Use this for initialization
	void Start () 
    {
        _fProgress = 0;
        _currentState = PulseState.IDLE;
        _curreentColor = gameObject.GetComponent<SpriteRenderer>().color;

        _defaultColor = _curreentColor;

	}

    public void EnablePulse(bool bEnable)
    {
        if(bEnable)
        {
            // Progress is not reset, so re-enabling resumes from the last alpha.
            _currentState = PulseState.SHOWING;
        }
        else
        {            
            _currentState = PulseState.IDLE;
            gameObject.GetComponent<SpriteRenderer>().color = _defaultColor;
        }

        // A period of zero or less would be the divisor in Update, so the pulse is refused with a
        // warning.
        if (fPulsePeriodTime <= 0)
        {
            _currentState = PulseState.IDLE;
            DebugUtils.LogWarning("Period must be greater than 0");
            
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (_currentState == PulseState.IDLE)
        {
            return;
        }

        if(_currentState == PulseState.SHOWING)
        {
            _fProgress += Singleton.TimeMachine.deltaTimeReal;
        }
        else if(_currentState == PulseState.HIDING)
        {
            _fProgress -= Singleton.TimeMachine.deltaTimeReal;
        }

        // Reaching either end clamps progress and reverses direction, giving a triangle wave.
        if(_fProgress >= fPulsePeriodTime)
        {
            _fProgress = fPulsePeriodTime;
            _currentState = PulseState.HIDING;
        }
        else if(_fProgress <= 0.0f)
        {
            _fProgress = 0;
            _currentState = PulseState.SHOWING;
        }

        // For example, a period of 2 and 0.5 s of progress gives alpha 0.25; only alpha changes,
        // and the RGB comes from Start.
        float pulseProgress = _fProgress / fPulsePeriodTime;

        _curreentColor.a = Mathf.Lerp(0.0f, 1.0f, pulseProgress);

        gameObject.GetComponent<SpriteRenderer>().color = _curreentColor;
	}
}
