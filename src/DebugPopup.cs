/*
 * Debug popup that lets a level index be picked with step buttons and loaded directly, with its
 * text label mirroring the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPopup : BasePopup
{
	public Text levelSelectorText = null;

	int debugPlayLevelIndex = 0;

	void Start()
	{ 
		levelSelectorText.text = debugPlayLevelIndex.ToString();
    }

	public override void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    { 
        base.ShowPopup(fadeTime);
    }

	public override void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
	{ 
		base.HidePopup(fadeTime);
	}

    public void L1Click()
    {
    }

    public void L2Click()
    {
    }

    public void L3Click()
    {
    }

	public void R1Click()
	{
	}

    public void R2Click()
    { 

    }

    public void R3Click()
    { 

    }

	public void ExitClick()
	{
		HidePopup();
	}

	public void ChangeSelectedLevelIndex(int difference)
	{ 
		// No bounds are applied: from 0, a difference of -1 yields -1, which is displayed and
		// later passed to LoadLevel as is.
		debugPlayLevelIndex += difference;
		levelSelectorText.text = debugPlayLevelIndex.ToString();
	}

	public void PlaySelectedLevel()
	{ 
		Singleton.ScenesManager.LoadLevel(debugPlayLevelIndex);
	}
}
