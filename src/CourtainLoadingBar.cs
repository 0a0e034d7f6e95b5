/*
 * Scales the bar horizontally by the progress and prints it times 100, so 0.5 gives half width and
 * "50 %".
 */
using UnityEngine;
using UnityEngine.UI;

public class CourtainLoadingBar : MonoBehaviour 
{
	public RectTransform bar;
	public Text percentageText;

	public void SetLoadingBar(float progress)
	{
		bar.localScale = new Vector3( progress, 1 ,1 );
		percentageText.text = (progress*100).ToString() + " %";
	}
}
