// Stand-in for the Unity engine: Camera, textures, materials, shaders, lights, renderers, particles and gizmos (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum DepthTextureMode { None = 0, Depth = 1 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		/// <summary>Copies the other camera's settings and placement.</summary>
		public void CopyFrom(Camera other)
		{
			depthTextureMode = other.depthTextureMode;
			backgroundColor = other.backgroundColor;
			clearFlags = other.clearFlags;
			cullingMask = other.cullingMask;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		/// <summary>
		/// An empty body, unlike Unity, which renders the camera's view at once.
		/// </summary>
		public void Render() { }

		/// <summary>The frame's render: OnPreRender, then OnRenderImage(source, destination), on the camera
		/// object's enabled behaviours.</summary>
		internal void RenderFrame()
		{
			RenderTexture source = RenderTexture.GetTemporary((int)pixelWidth, (int)pixelHeight, 24, RenderTextureFormat.ARGB32);
			RenderTexture destination = targetTexture ?? RenderTexture.GetTemporary(source.width, source.height, 24, RenderTextureFormat.ARGB32);
			foreach (string message in new[] { "OnPreRender", "OnRenderImage" })
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).running && !c.destroyed) Messages.Call((MonoBehaviour)c, message, source, destination);
		}
	}

	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public int width { get; private set; }
		public int height { get; private set; }

		/// <summary>
		/// Always a new texture, where Unity reuses pooled ones; ReleaseTemporary is empty.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture { width = width, height = height };
		}

		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader of that name, where Unity returns null for a name it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return textures.TryGetValue(propertyName, out texture) ? texture : null;
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// An empty body; Unity copies source into dest, through the material if one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat = null) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class Light : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
