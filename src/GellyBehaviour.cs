using UnityEngine;

/// <summary>
/// Behaviour allows to randomized scale of cached object in game.
/// </summary>
public class GellyBehaviour : MonoBehaviour 
{
    private float _fTimeCounter;

    /// <summary>
    /// The period. Will determine how long it takes to transition fromone scale to anotherINI
    /// </summary>
    public Vector2 period = new Vector2(5f, 5f);
    /// <summary>
    /// Period offset between scaling.
    /// </summary>
    public Vector2 periodOffset = new Vector2(0, 0.8f);
    /// <summary>
    /// The amplitude of scale change.
    /// </summary>
    public Vector2 amplitude = new Vector2(0.1f, 0.1f);

    private Vector3 _baseScale = Vector3.one;

	// Use this for initialization
    void Start () 
    {
        _baseScale = gameObject.transform.localScale;
        _fTimeCounter = 0;
	}
	
	// Update is called once per frame
    void Update () 
    {
        // Time runs at 0.65 of real time. With period 5 the angle advances 3.25 rad per second, a
        // full wobble in about 1.9 s.
        _fTimeCounter += Singleton.TimeMachine.deltaTimeReal * 0.65f;

        Vector3 newScale = _baseScale;
        // Amplitude 0.1 keeps each axis within 0.9 to 1.1 of the scale captured in Start. The z
        // scale is never changed.
        newScale.x *= (1 + Mathf.Sin(_fTimeCounter * period.x + periodOffset.x) * amplitude.x);
        newScale.y *= (1 + Mathf.Sin(_fTimeCounter * period.y + periodOffset.y) * amplitude.y);
        
        gameObject.transform.localScale = newScale;
	}
}
