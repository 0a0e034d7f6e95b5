/*
 * Base for popups that fade in and out through a CanvasFader on the same object and report the end
 * of each fade through OnPopupShowed and OnPopupClosed. ShowPopup and HidePopup subscribe a
 * one-shot handler to the fader's completion event, and that handler unsubscribes itself before
 * raising the popup event. Subclasses override the virtual members to add their own content.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasePopup : MonoBehaviour, IPointerClickHandler
{
	public delegate void PopupClosed();
	public event PopupClosed OnPopupClosed = () => {};

	public delegate void PopupShowed();
	public event PopupShowed OnPopupShowed = () => {};

	public bool canUserClose = true;

	void Start () 
	{
		
	}

	void OnDestroy()
	{
		if(GetComponent<CanvasFader>() != null)
		{
			GetComponent<CanvasFader>().OnShowComplete -= OnShowComplete;
			GetComponent<CanvasFader>().OnHideComplete -= OnHideComplete;
		}
	}
	
	protected virtual void Update () 
	{
		
	}

	public virtual void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
	{
		// A popup that is still active, including one in the middle of a fade-out, is not shown
		// again.
		if(GetComponent<CanvasFader>() != null && gameObject.activeSelf == false)
		{
			GetComponent<CanvasFader>().OnShowComplete += OnShowComplete;
			GetComponent<CanvasFader>().Show(fadeTime);
		}
	}

	protected virtual void OnShowComplete()
	{
		// Unsubscribing here means each ShowPopup call raises OnPopupShowed at most once.
		GetComponent<CanvasFader>().OnShowComplete -= OnShowComplete;

		OnPopupShowed();
	}

	public virtual void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
	{
		if(GetComponent<CanvasFader>() != null)
		{
			// Detached first, so a second hide before completion does not add it twice.
			GetComponent<CanvasFader>().OnHideComplete -= OnHideComplete;
			GetComponent<CanvasFader>().OnHideComplete += OnHideComplete;
			GetComponent<CanvasFader>().Hide(fadeTime);
		}
	}

	public virtual void OnHideComplete()
	{ 
		GetComponent<CanvasFader>().OnHideComplete -= OnHideComplete;

		OnPopupClosed();
	}

	protected virtual void OnUserClosePopup()
	{
		HidePopup();
	}

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		// Closes only when the pressed object has this popup's own name, so presses on children
		// with other names pass through.
		if(eventData.rawPointerPress.name == gameObject.name && canUserClose)
		{
			OnUserClosePopup();
		}
	}

}
