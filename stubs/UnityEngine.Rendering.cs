// Plain stand-in for the Unity engine's rendering objects (renderers, materials, textures, meshes,
// sprites, lights, cameras, particle systems, substances, global illumination): nothing is drawn;
// each object keeps the state that scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader, which is made and cached on first request, so this stub never
		/// returns null. Unity's Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		private Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		private void Set(string name, object value) { properties[name] = value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Vector2 mainTextureScale
		{
			get { object v; return properties.TryGetValue("_MainTex_Scale", out v) ? (Vector2)v : Vector2.one; }
			set { Set("_MainTex_Scale", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { object v; return properties.TryGetValue("_MainTex_Offset", out v) ? (Vector2)v : Vector2.zero; }
			set { Set("_MainTex_Offset", value); }
		}

		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) && v is Color c ? c : default(Color); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }

		internal virtual Material Copy() { return new Material(this); }
	}

	/// <summary>A Substance material: procedural inputs are kept by name; a rebuild takes one frame.</summary>
	public class ProceduralMaterial : Material
	{
		private Dictionary<string, object> inputs = new Dictionary<string, object>();
		private int rebuildFrame = -1;

		/// <summary>Stand-in only: a substance that declares the given input names.</summary>
		public ProceduralMaterial(Shader shader, params string[] inputNames) : base(shader)
		{
			foreach (var n in inputNames) inputs[n] = null;
		}

		public ProceduralMaterial(ProceduralMaterial source) : base(source)
		{
			inputs = new Dictionary<string, object>(source.inputs);
		}

		private void Set(string inputName, object value) { inputs[inputName] = value; }

		public bool isProcessing { get { return rebuildFrame >= 0 && Time.frameCount <= rebuildFrame; } }

		public bool HasProceduralProperty(string inputName) { return inputs.ContainsKey(inputName); }
		public void SetProceduralBoolean(string inputName, bool value) { Set(inputName, value); }
		public bool GetProceduralBoolean(string inputName) { object v; return inputs.TryGetValue(inputName, out v) && v is bool b && b; }
		public void SetProceduralVector(string inputName, Vector4 value) { Set(inputName, value); }
		public Vector4 GetProceduralVector(string inputName) { object v; return inputs.TryGetValue(inputName, out v) && v is Vector4 x ? x : default(Vector4); }
		public void RebuildTextures() { rebuildFrame = Time.frameCount; }

		internal override Material Copy() { return new ProceduralMaterial(this); }
	}

	public class Texture : Object
	{
		internal static int anisoMin, anisoMax;
		protected int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
		public FilterMode filterMode = FilterMode.Bilinear;

		public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { anisoMin = forcedMin; anisoMax = globalMax; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }

		/// <summary>Reads the size from a PNG or JPEG header; the pixels are left blank.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = Big(data, 16, 4); h = Big(data, 20, 4);
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length;)
			{
				if (data[i] != 0xFF) { i++; continue; }
				byte m = data[i + 1];
				if (m == 0xFF || m == 0x01 || m == 0xD8 || (m >= 0xD0 && m <= 0xD7)) { i += m == 0xFF ? 1 : 2; continue; }
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = Big(data, i + 5, 2); w = Big(data, i + 7, 2);
					return true;
				}
				i += 2 + Big(data, i + 2, 2);
			}
			return false;
		}

		private static int Big(byte[] d, int at, int n)
		{
			int v = 0;
			for (int k = 0; k < n; k++) v = (v << 8) | d[at + k];
			return v;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		/// <summary>
		/// The pivot is stored as given. Unity's Sprite.Create takes the pivot normalized to the
		/// rect, but its Sprite.pivot reads back in pixels: for a 64x64 rect and a pivot of (0.5,
		/// 0.5), Unity reports (32, 32) where this stub reports (0.5, 0.5).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class Font : Object
	{
		public Material material;

		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Mesh : Object
	{
		private Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		private Vector2[] uvs = new Vector2[0];
		private int[] tris = new int[0];

		public Bounds bounds;
		public int vertexCount { get { return verts.Length; } }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		/// <summary>
		/// Here the bounds change only through RecalculateBounds and Clear. In Unity, assigning a
		/// triangle array recalculates the bounds on its own.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0];
			bounds = default(Bounds);
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (var v in verts) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = verts[tris[i]], face = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
				n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public class MeshFilter : Component
	{
		private Mesh shared;
		[NonSerialized] private bool instanced;

		public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }

		/// <summary>Like Unity: the first read makes this filter's own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (shared != null && !instanced)
				{
					string n = shared.name;
					shared = Instantiate(shared);
					shared.name = n + " Instance";
					instanced = true;
				}
				return shared;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		private Material shared;
		[NonSerialized] private bool instanced;

		public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

		/// <summary>Like Unity: the first read makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (shared != null && !instanced)
				{
					string n = shared.name;
					shared = shared.Copy();
					shared.name = n + " (Instance)";
					instanced = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>World-space box of the mesh on this object (zero size at the position without one).</summary>
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				var mesh = filter ? filter.sharedMesh : null;
				if (!mesh) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mesh.bounds, world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					var corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public float fieldOfView = 60f, nearClipPlane = 0.3f;

		/// <summary>The first enabled camera tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>
		/// Read-only and taken from the screen size, so 1920x1080 gives about 1.778. In Unity a
		/// camera's aspect can also be set.
		/// </summary>
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		/// <summary>A perspective ray from the near plane through the viewport point (0..1, 0..1).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			float t = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var local = new Vector3((position.x * 2f - 1f) * t * aspect, (position.y * 2f - 1f) * t, 1f);
			var rot = transform.rotation;
			return new Ray(transform.position + rot * (local * nearClipPlane), (rot * local).normalized);
		}
	}

	/// <summary>No particles are simulated: a system plays until stopped, or for main.duration when not looping.</summary>
	public class ParticleSystem : Component
	{
		private bool looping = true;
		private float durationSeconds = 5f;
		[NonSerialized] private bool playing;
		[NonSerialized] private float startTime;

		public struct MainModule
		{
			private readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public bool loop { get { return system.looping; } set { system.looping = value; } }
			public float duration { get { return system.durationSeconds; } set { system.durationSeconds = value; } }
		}

		public MainModule main { get { return new MainModule(this); } }

		public bool isPlaying { get { return playing && (looping || Time.time - startTime < durationSeconds); } }

		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
				if (!ps.isPlaying) { ps.playing = true; ps.startTime = Time.time; }
		}

		public void Stop(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) ps.playing = false;
		}

		public void Clear(bool withChildren = true) { }

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}

	/// <summary>Realtime global illumination: nothing is lit; emissive colours are recorded.</summary>
	public static class DynamicGI
	{
		private static readonly Dictionary<Renderer, Color> emissive = new Dictionary<Renderer, Color>();

		public static void SetEmissive(Renderer renderer, Color color) { emissive[renderer] = color; }
		public static void UpdateMaterials(Renderer renderer) { }
		public static void UpdateEnvironment() { }

		/// <summary>Stand-in only: the last colour given to SetEmissive for the renderer (clear if none).</summary>
		public static Color GetEmissive(Renderer renderer) { Color c; return emissive.TryGetValue(renderer, out c) ? c : default(Color); }
	}
}

// Namespaces that the game's using lines name; nothing in them is called.
namespace UnityEngine.Experimental.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.Internal { internal static class NamespaceMarker { } }
