/*
 * Drives one entry in the message list. It shows the text and can hide itself after three seconds.
 * It slides up when MoveUp is called, and it fades out through CanvasFader before asking
 * GuiManager's message list to drop it and destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class of teh item in Messages queue
/// </summary>
public class MessageTextControl : MonoBehaviour
{
    //=============================   
    //HEADER
    //=============================
    #region HEADER
    //==============================
    private Vector3 target;
    private bool move = false;
    private RectTransform faceButton;
    private Vector3 buttonVelocity = Vector3.zero;
	private float smoothTime = 0.1f;

    private static float _hideAfterSeconds = 3.0f;
    //==============================
    #endregion
    //==============================

    /// <summary>
    /// Sets the message text.
    /// </summary>
    /// <param name="txt">Text.</param>
    /// <param name="mainTextColor">Main text color.</param>
    /// <param name="timerHiding">If set to <c>true</c> timer hiding.</param>
    public void SetMessageText(string txt, Color mainTextColor, bool timerHiding)
    {
        GetComponent<Text>().color = mainTextColor;
        GetComponent<Text>().text = txt;

        // The slide target starts at the current position, and MoveUp builds on it.
        target = transform.localPosition;

        if (timerHiding)
        {
            // Invoke looks the method up by name, so renaming HideAndDeleteTextMessage stops the
            // timed hide.
            Invoke("HideAndDeleteTextMessage", _hideAfterSeconds);
        }

    }

    void Start()
    {
        faceButton = GetComponent<RectTransform>(); //face of button to animate            
    }

    void Update()
    {
        if (move)
        {            
           
            faceButton.localPosition = Vector3.SmoothDamp(transform.localPosition, target, ref buttonVelocity, smoothTime);
            // Movement stops only when y equals the target exactly.
            if(transform.localPosition.y == target.y)
            {
                move = false;
            }
        }
        
    }

    public void HideAndDeleteTextMessage()
    {
        GetComponent<CanvasFader>().Hide(CanvasFader.STANDARD_FADE_TIME);
        GetComponent<CanvasFader>().OnHideComplete += DeleteMessage;
    }

    public void DeleteMessage()
    {
        // Unsubscribed first, so the handler runs once per hide.
        GetComponent<CanvasFader>().OnHideComplete -= DeleteMessage;
        Singleton.GuiManager.Messages.RemoveMessageFromList(gameObject.GetComponent<MessageTextControl>());
        Destroy(gameObject);
    }

	public void MoveUp()
	{
        // Adds the height to the target rather than to the current position, so two calls before
        // the slide ends raise it by two heights.
        target = new Vector3(transform.localPosition.x, target.y + GetComponent<RectTransform>().sizeDelta.y, transform.localPosition.z);
        move = true;
	}


}
