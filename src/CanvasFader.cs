/*
 * Fades a UI object in and out by scaling the alpha it had at Start, using unscaled time so fades
 * run whatever Time.timeScale is. Show activates the object and starts from zero alpha, and Hide
 * counts down from a full fade. Update advances the active fade each frame, raises the matching
 * completion event and, after a fade-out, deactivates the object.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFader : MonoBehaviour
{
	public const float STANDARD_FADE_TIME = 0.2f;

	public enum VisibilityState
	{ 
		SHOW,
		SHOW_IN_PROGRESS,
		HIDE, 
		HIDE_IN_PROGRESS,
	}
	
	VisibilityState _visibilityState = VisibilityState.HIDE;
	/// <summary>
	/// Alpha captured at Start; every fade step is a fraction of it, so a group authored at 0.8
	/// never fades above 0.8.
	/// </summary>
	float _fBaseAlpha = 0.0f;
	float _fCurrentAlpha = 0.0f;
	float _fFadeTime = 0.0f;
	float _fFadeCounter = 0.0f;
	CanvasGroup _canvasGroup = null;
	CanvasRenderer _canvasRenderer = null;

	public delegate void ShowComplete();
	public event ShowComplete OnShowComplete = () => {};

	public delegate void HideComplete();
	public event HideComplete OnHideComplete = () => {};
	
	private void Start () 
	{ 
		_canvasGroup = GetComponent<CanvasGroup>();
		if(_canvasGroup != null)
		{ 
			_fBaseAlpha = _canvasGroup.alpha;
		}
		else
		{
			_canvasRenderer = GetComponent<CanvasRenderer>();
			if (_canvasRenderer != null)
			{
				_fBaseAlpha = _canvasRenderer.GetAlpha();
			}
			else
			{
				DebugUtils.LogWarning("Object " + gameObject.name + " doesn't have CanvasRenderer or CanvasGroup component - CanvasFader won't work whithout it");
			}
		}

		_fCurrentAlpha = _fBaseAlpha;
	}
	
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
		// The counter starts full, so a fade-out always begins from the full base alpha, even when
		// called during a fade-in.
		_fFadeCounter = _fFadeTime;
		_visibilityState = VisibilityState.HIDE_IN_PROGRESS;
	}
	
	private void Update () 
	{ 
		if(_canvasGroup == null && _canvasRenderer == null)
		{
			return;
		}

		switch (_visibilityState)
		{ 
			case VisibilityState.SHOW_IN_PROGRESS: 
				_fFadeCounter += Time.unscaledDeltaTime;
				// Example: a 0.2 s fade and a 0.05 s frame give 0.25 of the base alpha; the
				// counter is clamped at completion so the last step lands exactly on 1.
				if(_fFadeCounter >= _fFadeTime)
				{ 
					_fFadeCounter = _fFadeTime;
					_visibilityState = VisibilityState.SHOW;

					OnShowComplete();
				}

				// A fade time of zero shows at once.
				float showProgress = _fFadeTime > 0.0f ? _fFadeCounter/_fFadeTime : 1.0f;
				SetRelativeAlpha(showProgress);
				break;

			case VisibilityState.HIDE_IN_PROGRESS: 
				_fFadeCounter -= Time.unscaledDeltaTime;
				if(_fFadeCounter <= 0.0f)
				{ 
					// Resetting the counter to the fade time makes the final step restore full
					// base alpha just before the object is deactivated; the completion event is
					// raised while the object is still active.
					_fFadeCounter = _fFadeTime;
					_visibilityState = VisibilityState.HIDE;

					OnHideComplete();
				}

				float hideProgress = _fFadeTime > 0.0f ? _fFadeCounter/_fFadeTime : 1.0f;
				SetRelativeAlpha(hideProgress);

				// If this fader reached its combpletion of deinit - disable the gameObject
				if(_visibilityState == VisibilityState.HIDE)
				{ 
					this.gameObject.SetActive(false);
				}
				break;
		};	
	}

	private void SetRelativeAlpha(float fAlpha)
	{ 
		_fCurrentAlpha = fAlpha * _fBaseAlpha;
		if(_canvasGroup != null)
		{ 
			_canvasGroup.alpha = _fCurrentAlpha;
		}
		else if(_canvasRenderer != null)
		{ 
			_canvasRenderer.SetAlpha(_fCurrentAlpha);
		}
	}
}
