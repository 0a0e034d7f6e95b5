// Stand-in for the Unity engine (UnityEngine.UI): ScrollRect, whose normalized positions move the content inside its own rect.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// The viewport is the ScrollRect's own rect. A normalized position of 0 puts the content's
	/// left (bottom) edge on the view's, 1 its right (top) edge. onValueChanged is raised in
	/// LateUpdate with the normalized position whenever the content or view moved since the last one.
	/// </summary>
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public Vector2 velocity;
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

		private Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;
		private Vector2 m_PrevViewMin, m_PrevViewMax, m_PrevContentMin, m_PrevContentMax, m_PrevPosition;

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		private static float Axis(Vector2 v, int axis)
		{
			return axis == 0 ? v.x : v.y;
		}

		private float GetNormalizedPosition(int axis)
		{
			UpdateBounds();
			float hidden = Axis(m_ContentMax - m_ContentMin, axis) - Axis(m_ViewMax - m_ViewMin, axis);
			if (hidden <= 0.0001f)
			{
				return Axis(m_ViewMin, axis) > Axis(m_ContentMin, axis) ? 1f : 0f;
			}
			return (Axis(m_ViewMin, axis) - Axis(m_ContentMin, axis)) / hidden;
		}

		private void SetNormalizedPosition(float value, int axis)
		{
			UpdateBounds();
			if (content == null)
			{
				return;
			}
			float hidden = Axis(m_ContentMax - m_ContentMin, axis) - Axis(m_ViewMax - m_ViewMin, axis);
			float shift = Axis(m_ViewMin, axis) - value * hidden - Axis(m_ContentMin, axis);
			if (Mathf.Abs(shift) > 0.01f)
			{
				Vector3 local = content.localPosition;
				if (axis == 0)
				{
					local.x += shift;
					velocity.x = 0f;
				}
				else
				{
					local.y += shift;
					velocity.y = 0f;
				}
				content.localPosition = local;
				UpdateBounds();
			}
		}

		/// <summary>View and content bounds in the view's local space; content smaller than the view counts as the view's size.</summary>
		private void UpdateBounds()
		{
			RectTransform view = GetComponent<RectTransform>();
			Rect viewRect = view.rect;
			m_ViewMin = viewRect.min;
			m_ViewMax = viewRect.max;
			if (content == null)
			{
				m_ContentMin = m_ViewMin;
				m_ContentMax = m_ViewMax;
				return;
			}
			Rect r = content.rect;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 corner in new[] { r.min, r.max, new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
			{
				Vector3 p = view.InverseTransformPoint(content.TransformPoint(corner));
				min = new Vector2(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y));
				max = new Vector2(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y));
			}
			Vector2 size = max - min;
			Vector2 center = (min + max) / 2f;
			Vector2 excess = viewRect.size - size;
			if (excess.x > 0f)
			{
				center.x -= excess.x * (content.pivot.x - 0.5f);
				size.x = viewRect.width;
			}
			if (excess.y > 0f)
			{
				center.y -= excess.y * (content.pivot.y - 0.5f);
				size.y = viewRect.height;
			}
			m_ContentMin = center - size / 2f;
			m_ContentMax = center + size / 2f;
		}

		private void LateUpdate()
		{
			if (content == null)
			{
				return;
			}
			UpdateBounds();
			Vector2 position = content.anchoredPosition;
			if (m_ViewMin != m_PrevViewMin || m_ViewMax != m_PrevViewMax || m_ContentMin != m_PrevContentMin
				|| m_ContentMax != m_PrevContentMax || position != m_PrevPosition)
			{
				m_PrevViewMin = m_ViewMin;
				m_PrevViewMax = m_ViewMax;
				m_PrevContentMin = m_ContentMin;
				m_PrevContentMax = m_ContentMax;
				m_PrevPosition = position;
				onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
			}
		}
	}
}
