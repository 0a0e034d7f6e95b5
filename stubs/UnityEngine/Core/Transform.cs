// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, a hierarchy with local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			// This setter turns only about Z, using the angle of the value's x and y, and ignores
			// its z. Unity instead sets the rotation so that right points along the whole vector.
			set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
		}

		private static float Divide(float value, float scale)
		{
			return scale == 0f ? 0f : value / scale;
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = gameObject.IsLive;
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			else if (gameObject.sceneData != null)
			{
				gameObject.sceneData.roots.Remove(gameObject);
			}
			parentValue = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				gameObject.SetSceneRecursive(newParent.gameObject.sceneData);
			}
			else
			{
				SceneData scene = gameObject.sceneData == null || gameObject.sceneData.asset ? SceneManagement.SceneManager.activeScene : gameObject.sceneData;
				gameObject.MoveToScene(scene);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (!wasLive && gameObject.IsLive)
			{
				Engine.Activate(gameObject);
			}
			else if (wasLive && !gameObject.IsLive)
			{
				Engine.Deactivate(gameObject);
			}
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform GetChild(int index)
		{
			// An out-of-range index throws the List exception here, unlike Unity, which throws its
			// own Transform child out of bounds error.
			return children[index];
		}

		public void SetAsFirstSibling()
		{
			// A root object keeps its place here, unlike Unity, which moves it to the front of its
			// scene's root objects.
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue.children.Insert(0, this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		/// <summary>Gives a GameObject a RectTransform in place of its Transform, as UI objects have.</summary>
		internal static RectTransform ReplaceWithRect(GameObject go)
		{
			Transform old = go.transform;
			RectTransform rect = new RectTransform();
			rect.gameObjectValue = go;
			rect.localPosition = old.localPosition;
			rect.localRotation = old.localRotation;
			rect.localScale = old.localScale;
			rect.parentValue = old.parentValue;
			rect.children = old.children;
			foreach (Transform child in rect.children)
			{
				child.parentValue = rect;
			}
			if (old.parentValue != null)
			{
				old.parentValue.children[old.parentValue.children.IndexOf(old)] = rect;
			}
			go.components[0] = rect;
			return rect;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Rect rect
		{
			// The size comes from sizeDelta alone, unlike Unity, where it is sizeDelta plus the
			// span between the anchors; the two agree only when the anchors meet.
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y)); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += new Vector2(offset.x * pivot.x, offset.y * pivot.y);
			}
		}
	}
}
