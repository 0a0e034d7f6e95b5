// Stand-in for the Unity engine (UnityEngine.UI): CanvasScaler of a screen-space overlay canvas, and LayoutRebuilder.
namespace UnityEngine.UI
{
	/// <summary>
	/// As the overlay canvas it scales: its RectTransform covers the screen, centred on it in pixels,
	/// scaled by scaleFactor (its size is the screen size divided by scaleFactor).
	/// </summary>
	public class CanvasScaler : MonoBehaviour
	{
		public float scaleFactor = 1f;

		private void OnEnable()
		{
			FitToScreen();
		}

		private void Update()
		{
			FitToScreen();
		}

		private void FitToScreen()
		{
			RectTransform rect = GetComponent<RectTransform>();
			if (rect == null || scaleFactor <= 0f)
			{
				return;
			}
			rect.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
			rect.sizeDelta = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
			rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		}
	}

	/// <summary>There is no automatic layout here, so a rebuild has nothing to do.</summary>
	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
