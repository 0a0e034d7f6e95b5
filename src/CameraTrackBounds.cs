/*
 * Fits the main orthographic camera to the play area once a play level finishes loading. The load
 * handler finds the DebugDrawPlayArea object and reads its BoxCollider2D. SetCamera sizes the view
 * so the whole box fits the screen, then moves this transform so the view's bottom edge sits on
 * the box's bottom edge. The close handler clears the stored area.
 */
using UnityEngine;

public class CameraTrackBounds : MonoBehaviour 
{
	private GameObject playArea;
	// Use this for initialization
	public void Start () 
	{
		Singleton.ScenesManager.OnSceneLoad += ScenesManager_OnSceneLoad;
		Singleton.ScenesManager.OnSceneClose += ScenesManager_OnSceneClose;
	}

	private void ScenesManager_OnSceneClose(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		if(scene == ScenesManager.ESceneType.PLAY_LEVEL && phase == ScenesManager.LevelStatePhase.END)
		{
			playArea = null;
		}
	}
	
	private void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		if(scene == ScenesManager.ESceneType.PLAY_LEVEL && phase == ScenesManager.LevelStatePhase.END)
		{
			DebugDrawPlayArea drawPlayArea = FindObjectOfType<DebugDrawPlayArea>();
			playArea = drawPlayArea != null ? drawPlayArea.gameObject : null;
			if(playArea==null)
			{
				Debug.LogError("No defined play area");
				return;
			}
			SetCamera();
		}
	}

	private void SetCamera()
	{
		Vector2 boxSize = playArea.GetComponent<BoxCollider2D>().size;
		float screenRatio = (float)Screen.width/(float)Screen.height;
		float trackingRatio = boxSize.x/boxSize.y;

		// Example: a 16x9 box on a 4:3 screen gives 1.33 < 1.78, so the size becomes 4.5 * 1.78 /
		// 1.33 = 6, which widens the view to the full 16 units.
		if(screenRatio>= trackingRatio)
		{
			Camera.main.orthographicSize = boxSize.y/2;
		}
		else
		{
			float differenceInSize = trackingRatio / screenRatio;
			Camera.main.orthographicSize = (boxSize.y/2 * differenceInSize);
		}

		//CAMERA POSITION
		Vector3 min = new Vector3(playArea.transform.position.x+playArea.GetComponent<BoxCollider2D>().offset.x,
		                          playArea.transform.position.y+playArea.GetComponent<BoxCollider2D>().offset.y,
		                          0);

		// Starts from the box centre, drops half the box height and rises by the orthographic
		// size, which puts the camera at z -1.
		float distanceToFloor = -playArea.GetComponent<BoxCollider2D>().size.y/2;
		float distanceOrthoSizeToFloor = distanceToFloor+Camera.main.orthographicSize;
		this.transform.position = min+new Vector3(0,distanceOrthoSizeToFloor,-1);
	}
}
