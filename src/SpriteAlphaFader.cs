/*
 * Fades a SpriteRenderer's alpha over unscaled time, so fades keep running while the game is
 * paused, and raises an event when each fade ends. Alpha is scaled against the sprite's starting
 * alpha, read in Start. Show reactivates the object, and a finished Hide deactivates it.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class SpriteAlphaFader : MonoBehaviour
{
	public const float STANDARD_FADE_TIME = 0.2f;

	public delegate void ShowComplete();
	/// <summary>
	/// The empty delegates let the events be raised without null checks.
	/// </summary>
	public event ShowComplete OnShowComplete = delegate(){};

	public delegate void HideComplete();
	public event HideComplete OnHideComplete = delegate(){};


	public enum VisibilityState
	{
		SHOW,
		SHOW_IN_PROGRESS,
		HIDE,
		HIDE_IN_PROGRESS
	}


	/// <summary>
	/// Starts as SHOW, the enum's first value, which has no case in Update, so nothing changes
	/// until Show or Hide is called.
	/// </summary>
	private VisibilityState _visibilityState;

	private float _fBaseAlpha;
	private float _fCurrentAlpha;
	private float _fFadeTime;
	private float _fFadeCounter;

	private SpriteRenderer _spriteRenderer;


	private void Start()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		if(_spriteRenderer!=null)
		{
			_fBaseAlpha = _spriteRenderer.color.a;
		}
		else
		{
			DebugUtils.LogWarning( "Object "+gameObject.name+" doesn't have SpriteRenderer " +
				"SpriteAlphaFader won't work whithout it");
		}
		_fCurrentAlpha = _fBaseAlpha;
	}

	/// <summary>
	/// Restarts from transparent even if a fade is already running.
	/// </summary>
	public void Show(float fadeTime = STANDARD_FADE_TIME)
	{
		gameObject.SetActive(true);
		SetRelativeAlpha(0.0f);
		_fFadeTime = fadeTime;
		_fFadeCounter = 0.0f;
		_visibilityState = VisibilityState.SHOW_IN_PROGRESS;
	}

	public void Hide(float fadeTime = STANDARD_FADE_TIME)
	{
		_fFadeTime = fadeTime;
		// Counting down from the full time starts the hide at full alpha, whatever the current
		// alpha is.
		_fFadeCounter = _fFadeTime;
		_visibilityState = VisibilityState.HIDE_IN_PROGRESS;
	}

	private void Update()
	{
		if(_spriteRenderer==null)
		{
			return;
		}
		switch(_visibilityState)
		{
			case VisibilityState.SHOW_IN_PROGRESS:
				_fFadeCounter += Time.unscaledDeltaTime;
				if(_fFadeCounter>=_fFadeTime)
				{
					_fFadeCounter = _fFadeTime;
					_visibilityState = VisibilityState.SHOW;
					//Execute Callback
					OnShowComplete();
				}
				// A fade time of zero shows at once.
				float showProgress = _fFadeTime > 0.0f ? _fFadeCounter/_fFadeTime : 1.0f;
				SetRelativeAlpha(showProgress);
				break;
			case VisibilityState.HIDE_IN_PROGRESS:
				_fFadeCounter -= Time.unscaledDeltaTime;
				if(_fFadeCounter<=0.0f)
				{
					// Resetting the counter gives full alpha for this frame, but the object is
					// deactivated right after, and the next Show sets alpha 0 first.
					_fFadeCounter = _fFadeTime;
					_visibilityState = VisibilityState.HIDE;
					//Execute Callback
					OnHideComplete();
				}
				float hideProgress = _fFadeTime > 0.0f ? _fFadeCounter/_fFadeTime : 1.0f;
				SetRelativeAlpha(hideProgress);

				//Hide object when state change to HIDE
				if(_visibilityState == VisibilityState.HIDE)
				{
					gameObject.SetActive(false);
				}
				break;
		}
	}

	private void SetRelativeAlpha(float fAlpha)
	{
		// Example: a base alpha of 0.8 at progress 0.5 gives 0.4.
		_fCurrentAlpha = fAlpha * _fBaseAlpha;
		if(_spriteRenderer != null)
		{
			Color color = _spriteRenderer.color;
			color.a = _fCurrentAlpha;
			_spriteRenderer.color = color;
		}
	}
}
