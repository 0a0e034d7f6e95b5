// Stand-in for the Unity engine (UnityEngine): CanvasGroup, CanvasRenderer and RectTransformUtility of the UI canvas.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class CanvasRenderer : Component
	{
		private float m_Alpha = 1f;

		public float GetAlpha()
		{
			return m_Alpha;
		}

		public void SetAlpha(float alpha)
		{
			m_Alpha = alpha;
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// Casts a ray through the screen point onto the plane of rect and gives the hit in rect's
		/// local space. With no camera (an overlay canvas) the screen point is taken as a world point.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
			Vector3 direction = Vector3.forward;
			if (cam != null)
			{
				origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
				direction = cam.transform.rotation * Vector3.forward;
			}
			Vector3 normal = rect.rotation * -Vector3.forward;
			float facing = Vector3.Dot(direction, normal);
			if (Mathf.Abs(facing) < 1e-6f)
			{
				return false;
			}
			float distance = Vector3.Dot(rect.position - origin, normal) / facing;
			if (distance < 0f)
			{
				return false;
			}
			localPoint = rect.InverseTransformPoint(origin + direction * distance);
			return true;
		}
	}
}
