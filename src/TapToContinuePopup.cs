/*
 * Popup whose button resumes play through GameManager.ContinueLostGame, which hides this popup and
 * clears the game-over state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToContinuePopup : BasePopup
{
	public TapToContinuePopup()
    {

    }
    
	public override void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    { 
        base.ShowPopup(fadeTime);
    }

	public override void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        base.HidePopup(fadeTime);
    }

	public void TapToContinuePopupButtonClick()
    {
        Singleton.GameManager.ContinueLostGame();
    }
}
