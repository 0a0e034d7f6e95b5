/*
 * Passes the curtain's fully hidden and fully shown moments on to the scenes manager.
 */
using UnityEngine;

public class CourtainFader : MonoBehaviour
{
	public void Hided()
	{
		Singleton.ScenesManager.CourtainSceneIsFullyHided();
	}

	public void Showed()
	{
		Singleton.ScenesManager.CourtainSceneIsFullyShowed();
	}
}
