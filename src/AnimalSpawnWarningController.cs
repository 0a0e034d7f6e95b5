/*
 * Shows on-screen warning markers for world positions and clears them at game over. SpawnWarning
 * projects a world point through the main camera and clamps it to the screen. It then turns it
 * into a local point of this RectTransform, creates a marker there and pushes the marker fully
 * inside this rectangle. Markers are children of this object, so the game-over handler can remove
 * every one by walking its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalSpawnWarningController : MonoBehaviour
{
    public GameObject exclamationPrefab;

// ----------------------------------------------------------------------------

    private void Awake()
    {
        Singleton.GameManager.OnGameOver += GameManager_OnGameOver;
    }

    private void OnDestroy()
    {
        if (Singleton.IsValid)
        {
            Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
        }
    }

    private void GameManager_OnGameOver(bool gameOver)
    {
        if (gameOver)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject != gameObject)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }
    
    public void SpawnWarning(Vector3 worldPos)
    {
        Vector3 spawnPos = Camera.main.WorldToScreenPoint(worldPos);

        spawnPos.x = Mathf.Clamp(spawnPos.x, 0, Camera.main.pixelWidth);
        spawnPos.y = Mathf.Clamp(spawnPos.y, 0, Camera.main.pixelHeight);

        GameObject newEx = Instantiate(exclamationPrefab);
        newEx.transform.SetParent(gameObject.transform, false);
        Vector2 pos = new Vector2();
        // A null camera is the form Unity expects for a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), spawnPos, null, out pos);

        newEx.GetComponent<RectTransform>().localPosition = pos;
        ClampToParentRect(GetComponent<RectTransform>(), newEx.GetComponent<RectTransform>());
    }

    private void ClampToParentRect(RectTransform parentRectTransform, RectTransform childRectTransform)
    {
        Vector3 localPosition = childRectTransform.localPosition;
        // Sets the allowed range for the child's pivot. With parent rect x from -400 to 400 and
        // child rect x from -20 to 20, x is clamped to -380..380, so no edge of the marker sticks
        // out.
        Vector3 min = parentRectTransform.rect.min - childRectTransform.rect.min;
        Vector3 max = parentRectTransform.rect.max - childRectTransform.rect.max;
        localPosition.x = Mathf.Clamp(childRectTransform.localPosition.x, min.x, max.x);
        localPosition.y = Mathf.Clamp(childRectTransform.localPosition.y, min.y, max.y);
        childRectTransform.localPosition = localPosition;
    }
}
