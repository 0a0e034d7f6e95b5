// Stand-in for the Unity engine (UnityEngine): 2D colliders, bodies, collisions and hits; the 3D collision types as types only.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	/// <summary>An axis-aligned box; rotation is ignored.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		/// <summary>The box in world space: transform position plus the offset, scaled by lossyScale.</summary>
		internal void WorldBox(out Vector2 center, out Vector2 half)
		{
			Vector3 position = transform.position;
			Vector3 scale = transform.lossyScale;
			center = new Vector2(position.x + offset.x * scale.x, position.y + offset.y * scale.y);
			half = new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
		}
	}

	/// <summary>Marks an object as a body for collision callbacks; it moves only by its transform.</summary>
	public class Rigidbody2D : Component
	{
		[NonSerialized] internal bool sleeping;
		[NonSerialized] internal Vector3 lastPosition = new Vector3(float.NaN, float.NaN, float.NaN);

		/// <summary>True when the body did not move during the last physics step.</summary>
		public bool IsSleeping()
		{
			return sleeping;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		/// <summary>The other collider.</summary>
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		internal float distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider2D collider { get; }
		public Vector2 point { get; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public class Collider : Component
	{
	}

	public class SphereCollider : Collider
	{
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; } = new ContactPoint[0];
	}
}
