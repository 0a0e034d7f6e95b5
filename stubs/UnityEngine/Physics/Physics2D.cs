// Stand-in for the Unity engine (UnityEngine): Physics2D queries over the BoxCollider2D boxes of loaded scenes, collision callbacks, and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		private struct Contact
		{
			public BoxCollider2D body;
			public BoxCollider2D other;
		}

		/// <summary>Pairs (body, collider without a body) that overlapped at the last step.</summary>
		private static List<Contact> contacts = new List<Contact>();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			List<Collider2D> result = new List<Collider2D>();
			foreach (BoxCollider2D box in Colliders(layerMask))
			{
				Vector2 center, half;
				box.WorldBox(out center, out half);
				float dx = point.x - Mathf.Clamp(point.x, center.x - half.x, center.x + half.x);
				float dy = point.y - Mathf.Clamp(point.y, center.y - half.y, center.y + half.y);
				if (dx * dx + dy * dy <= radius * radius)
				{
					result.Add(box);
				}
			}
			return result.ToArray();
		}

		/// <summary>Hits nearest first; a zero direction tests the colliders that contain the origin.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return Cast(origin, direction.normalized, distance, layerMask).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return First(Cast(origin, direction.normalized, distance, layerMask));
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			return First(Cast(start, end - start, 1f, layerMask));
		}

		private static RaycastHit2D First(List<RaycastHit2D> hits)
		{
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		/// <summary>Casts origin + direction * t for t in [0, distance]; a ray starting inside a box hits it at the origin.</summary>
		private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (BoxCollider2D box in Colliders(layerMask))
			{
				Vector2 center, half;
				box.WorldBox(out center, out half);
				float enter = 0f;
				float exit = distance;
				if (Slab(origin.x, direction.x, center.x - half.x, center.x + half.x, ref enter, ref exit)
					&& Slab(origin.y, direction.y, center.y - half.y, center.y + half.y, ref enter, ref exit))
				{
					hits.Add(new RaycastHit2D(box, origin + direction * enter, enter));
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0f)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			enter = Mathf.Max(enter, Mathf.Min(t1, t2));
			exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			return enter <= exit;
		}

		/// <summary>Enabled boxes on active objects whose layer is in the mask.</summary>
		private static List<BoxCollider2D> Colliders(int layerMask)
		{
			List<BoxCollider2D> result = new List<BoxCollider2D>();
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
			{
				if (box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0)
				{
					result.Add(box);
				}
			}
			return result;
		}

		/// <summary>
		/// One fixed step: a body's non-trigger box that starts overlapping a non-trigger box of an
		/// object without a Rigidbody2D gets OnCollisionEnter2D, and OnCollisionExit2D when it stops.
		/// </summary>
		internal static void Step()
		{
			foreach (Rigidbody2D rigidbody in Object.FindObjectsOfType<Rigidbody2D>())
			{
				Vector3 position = rigidbody.transform.position;
				rigidbody.sleeping = position == rigidbody.lastPosition;
				rigidbody.lastPosition = position;
			}

			List<BoxCollider2D> boxes = Colliders(-1);
			List<Contact> current = new List<Contact>();
			List<Collision2D> entered = new List<Collision2D>();
			List<Collision2D> exited = new List<Collision2D>();
			List<GameObject> enterTargets = new List<GameObject>();
			List<GameObject> exitTargets = new List<GameObject>();
			foreach (BoxCollider2D body in boxes)
			{
				if (body.isTrigger || body.GetComponent<Rigidbody2D>() == null)
				{
					continue;
				}
				foreach (BoxCollider2D other in boxes)
				{
					ContactPoint2D contact;
					if (other.isTrigger || other.GetComponent<Rigidbody2D>() != null || !Touch(body, other, out contact))
					{
						continue;
					}
					Contact pair = new Contact { body = body, other = other };
					current.Add(pair);
					if (!Contains(contacts, pair))
					{
						enterTargets.Add(body.gameObject);
						entered.Add(new Collision2D { collider = other, contacts = new ContactPoint2D[] { contact } });
					}
				}
			}
			foreach (Contact pair in contacts)
			{
				if (!Contains(current, pair) && pair.body != null && pair.body.gameObject.activeInHierarchy)
				{
					exitTargets.Add(pair.body.gameObject);
					exited.Add(new Collision2D { collider = pair.other, contacts = new ContactPoint2D[0] });
				}
			}
			contacts = current;

			for (int i = 0; i < entered.Count; i++)
			{
				enterTargets[i].SendMessage("OnCollisionEnter2D", entered[i]);
			}
			for (int i = 0; i < exited.Count; i++)
			{
				exitTargets[i].SendMessage("OnCollisionExit2D", exited[i]);
			}
		}

		internal static void Reset()
		{
			contacts.Clear();
		}

		private static bool Contains(List<Contact> list, Contact pair)
		{
			foreach (Contact c in list)
			{
				if (ReferenceEquals(c.body, pair.body) && ReferenceEquals(c.other, pair.other))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Overlap of two boxes; the normal points from other at body along the axis of least penetration.</summary>
		private static bool Touch(BoxCollider2D body, BoxCollider2D other, out ContactPoint2D contact)
		{
			Vector2 bc, bh, oc, oh;
			body.WorldBox(out bc, out bh);
			other.WorldBox(out oc, out oh);
			float dx = bc.x - oc.x;
			float dy = bc.y - oc.y;
			float px = bh.x + oh.x - Mathf.Abs(dx);
			float py = bh.y + oh.y - Mathf.Abs(dy);
			contact = new ContactPoint2D();
			if (px <= 0f || py <= 0f)
			{
				return false;
			}
			contact.normal = px < py ? new Vector2(dx < 0f ? -1f : 1f, 0f) : new Vector2(0f, dy < 0f ? -1f : 1f);
			contact.point = new Vector2((Mathf.Max(bc.x - bh.x, oc.x - oh.x) + Mathf.Min(bc.x + bh.x, oc.x + oh.x)) * 0.5f,
				(Mathf.Max(bc.y - bh.y, oc.y - oh.y) + Mathf.Min(bc.y + bh.y, oc.y + oh.y)) * 0.5f);
			return true;
		}
	}

	public struct LayerMask
	{
		/// <summary>Unity's built-in layers; each new name takes the next free layer from 8, as a project's layer settings would.</summary>
		private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		/// <summary>The layer of the name; -1 once all 32 layers are taken.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer = layerName == null ? -1 : names.IndexOf(layerName);
			if (layer < 0 && layerName != null && names.Count < 32)
			{
				layer = names.Count;
				names.Add(layerName);
			}
			return layer;
		}
	}
}
