// Stand-in for the engine's textures, cameras, renderers, physics parts, animator and audio (state only, no drawing).
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	/// <summary>Pixels kept as RGBA bytes; PNG encode and decode are real.</summary>
	public class Texture2D : Texture
	{
		private static int s_nextTextureId = 1;
		private byte[] m_pixels;
		private readonly int m_textureId = s_nextTextureId++;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			// The format is ignored and every pixel takes four bytes, unlike Unity, where RGB24
			// stores three.
			m_pixels = new byte[width * height * 4];
		}

		/// <summary>There is no renderer, so what is read from RenderTexture.active (or the screen) is blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			m_pixels = new byte[width * height * 4];
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(m_pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			try
			{
				ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				m_pixels = image.Data;
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public int GetNativeTextureID() { return m_textureId; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// In this stub any name gives a new shader, unlike Unity, which returns null for a shader
		/// it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }

		public Material(Material source) : this(source.shader)
		{
			name = source.name + " (Instance)";
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Texture> pair in source.m_textures)
				m_textures[pair.Key] = pair.Value;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return m_textures.TryGetValue(propertyName, out texture) ? texture : null;
		}
	}

	/// <summary>Reading material or materials gives the renderer its own copies, as the engine does.</summary>
	public class Renderer : Component
	{
		private Material[] m_materials = { new Material((Shader)null) };
		private bool m_instanced;

		public bool enabled = true;

		public Material sharedMaterial { get { return m_materials[0]; } set { sharedMaterials = new[] { value }; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); m_instanced = false; }
		}

		public Material material { get { return materials[0]; } set { sharedMaterial = value; m_instanced = true; } }

		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					for (int i = 0; i < m_materials.Length; i++)
						m_materials[i] = new Material(m_materials[i]);
					m_instanced = true;
				}
				return (Material[])m_materials.Clone();
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}

	public class Animation : Behaviour { }

	public struct AnimatorStateInfo
	{
		internal string m_name;

		public bool IsName(string name) { return m_name == name; }
	}

	/// <summary>Keeps its parameters; there is no animation engine, so the host sets the current state.</summary>
	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		internal string m_stateName = string.Empty;

		public void SetBool(string name, bool value) { m_bools[name] = value; }
		/// <summary>
		/// In this stub a trigger stays true until it is set again, unlike Unity, where a
		/// transition that uses it clears it.
		/// </summary>
		public void SetTrigger(string name) { m_bools[name] = true; }

		public bool GetBool(string name)
		{
			bool value;
			return m_bools.TryGetValue(name, out value) && value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_name = m_stateName }; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// In this stub isPlaying stays true until Pause, unlike Unity, where it turns false
			// once the clip ends.
			isPlaying = true;
			Debug.Log("AudioSource " + name + ": play " + (clip == null ? "(no clip)" : clip.name));
		}

		public void Pause() { isPlaying = false; }
	}
}
