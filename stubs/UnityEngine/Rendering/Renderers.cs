// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, MeshRenderer and LineRenderer; they keep their values and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		private Material m_Material;
		[System.NonSerialized]
		private bool m_OwnMaterial;

		/// <summary>As in the engine, the first read gives this renderer its own copy of the assigned material.</summary>
		public Material material
		{
			get
			{
				if (m_Material != null && !m_OwnMaterial)
				{
					m_Material = new Material(m_Material);
					m_Material.name += " (Instance)";
					m_OwnMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnMaterial = false;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

		/// <summary>Resizing keeps the first points; new ones are zero.</summary>
		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				Vector3[] positions = new Vector3[System.Math.Max(0, value)];
				System.Array.Copy(m_Positions, positions, System.Math.Min(positions.Length, m_Positions.Length));
				m_Positions = positions;
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}
	}
}
