// Stand-in for the Unity engine (UnityEngine): Material, Shader, Sprite, textures and Graphics; they keep their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public class Shader : Object
	{
		private Shader()
		{
		}

		/// <summary>Every shader is found and runs here.</summary>
		public bool isSupported
		{
			get { return true; }
		}

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			name = source.name;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		/// <summary>No pixels exist, so reading them from the active render texture changes nothing.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> s_Released = new List<RenderTexture>();

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Reuses a released temporary of the same size, as the engine's pool does.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			RenderTexture texture = s_Released.Find(t => t.width == width && t.height == height);
			if (texture == null)
			{
				return new RenderTexture(width, height, depthBuffer);
			}
			s_Released.Remove(texture);
			return texture;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Released.Contains(temp))
			{
				s_Released.Add(temp);
			}
		}

		public void DiscardContents(bool discardColor, bool discardDepth)
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}

	/// <summary>Blits draw nothing; as in the engine, the destination becomes the active render target.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			RenderTexture.active = dest;
		}

		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets)
		{
			RenderTexture.active = dest;
		}
	}
}
