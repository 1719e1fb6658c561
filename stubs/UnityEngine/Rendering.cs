// Stand-in of the Unity engine's camera, meshes, textures and scene components (no registry serves Unity).
// Nothing is drawn: a RenderTexture holds blank pixels; the webcam, animator, audio and light only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public RenderTexture targetTexture;
		Matrix4x4? custom;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return (Camera)Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		float W { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float H { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (custom != null) return custom.Value;
				float f = 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), n = nearClipPlane, fa = farClipPlane;
				var m = new Matrix4x4();
				m[0, 0] = f / (W / H); m[1, 1] = f; m[2, 2] = -(fa + n) / (fa - n); m[2, 3] = -2 * fa * n / (fa - n); m[3, 2] = -1;
				return m;
			}
			set { custom = value; }
		}
		/// <summary>Camera space looks down -z.</summary>
		Matrix4x4 WorldToCamera
		{
			get
			{
				var flip = Matrix4x4.identity; flip[2, 2] = -1;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToCamera.MultiplyPoint3x4(p);
			Vector3 ndc = projectionMatrix.MultiplyPoint(v);
			return new Vector3((ndc.x + 1) / 2 * W, (ndc.y + 1) / 2 * H, -v.z);
		}
		/// <summary>z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 a = projectionMatrix.inverse.MultiplyPoint(new Vector3(2 * s.x / W - 1, 2 * s.y / H - 1, -1));
			return WorldToCamera.inverse.MultiplyPoint3x4(a * (s.z / -a.z));
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These arrays are public fields, so changing an element changes the mesh itself; Unity's
		/// mesh properties return copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				return new Bounds(new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z)),
					new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z)));
			}
		}
		/// <summary>Bounds follow the vertices.</summary>
		public void RecalculateBounds() { }
		public void MarkDynamic() { }
		public void RecalculateNormals()
		{
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
				Vector3 f = Vector3.Cross(b - a, c - a);
				n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
	}

	public class MeshFilter : Component { public Mesh mesh; }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		bool instanced;
		/// <summary>The renderer's own copy, made on first use.</summary>
		public Material material
		{
			get { if (!instanced) { sharedMaterial = new Material(sharedMaterial); instanced = true; } return sharedMaterial; }
			set { sharedMaterial = value; instanced = true; }
		}
		internal override Component CloneComponent() { var r = (Renderer)base.CloneComponent(); r.instanced = false; return r; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material() { colors["_Color"] = Color.white; }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var c) ? c : new Color(0, 0, 0, 0); }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	/// <summary>Keeps its pixels as RGBA bytes, bottom row first.</summary>
	public class Texture2D : Texture
	{
		internal byte[] data;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		/// <summary>
		/// The format and mipChain arguments are ignored: every pixel is four RGBA bytes, unlike
		/// Unity, which stores the requested format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height; data = new byte[width * height * 4];
		}
		public Color GetPixel(int x, int y)
		{
			int i = (y * width + x) * 4;
			return new Color(data[i] / 255f, data[i + 1] / 255f, data[i + 2] / 255f, data[i + 3] / 255f);
		}
		/// <summary>Copies from RenderTexture.active, or the screen; a region past the source's edge is logged and cut.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			if (source.x < 0 || source.y < 0 || source.x + source.width > sw || source.y + source.height > sh)
				Debug.LogError("Trying to read pixel out of bounds");
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx >= width || dy >= height) continue;
					int d = (dy * width + dx) * 4;
					// Without an active RenderTexture the screen reads as opaque black, since
					// nothing is drawn, where Unity copies the rendered screen.
					if (rt != null) Array.Copy(rt.data, (sy * sw + sx) * 4, data, d, 4);
					else { data[d] = data[d + 1] = data[d + 2] = 0; data[d + 3] = 255; }
				}
		}
		public void Apply() { }
		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(Flip(data, width, height), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
		internal static Texture2D Decode(byte[] bytes)
		{
			try
			{
				var img = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				return new Texture2D(img.Width, img.Height) { data = Flip(img.Data, img.Width, img.Height) };
			}
			catch (Exception)
			{
				// As in Unity, data that is no image gives a small placeholder texture.
				return new Texture2D(8, 8);
			}
		}
		static byte[] Flip(byte[] src, int w, int h)
		{
			var r = new byte[src.Length];
			for (int y = 0; y < h; y++) Array.Copy(src, y * w * 4, r, (h - 1 - y) * w * 4, w * 4);
			return r;
		}
	}

	/// <summary>Nothing renders into it: its pixels stay blank.</summary>
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal byte[] data;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; data = new byte[width * height * 4]; }
	}

	public struct WebCamDevice { public string name; }

	/// <summary>Cameras are named by the setting SPACEMAN_WEBCAMS (comma-separated); none by default.</summary>
	public class WebCamTexture : Texture
	{
		public string deviceName;
		public bool isPlaying;
		/// <summary>
		/// The size is always 640 by 480, and Play only sets isPlaying; no frames ever arrive,
		/// unlike a real camera in Unity.
		/// </summary>
		public WebCamTexture(string deviceName) { this.deviceName = deviceName; width = 640; height = 480; }
		public static WebCamDevice[] devices
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("SPACEMAN_WEBCAMS") ?? "";
				return s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(n => new WebCamDevice { name = n.Trim() }).ToArray();
			}
		}
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Parameters are only stored; no state machine runs, so no animation state changes as it
		/// would in Unity.
		/// </summary>
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
	}
	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		/// <summary>
		/// No sound plays, and isPlaying stays true once set, whereas Unity clears it when the clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}
	public class Light : Behaviour { public float intensity = 1; }
	public class TextMesh : Component { public string text = ""; }

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>Hits the triangles of every active object's MeshFilter mesh.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 d = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var g in Host.objects.Where(g => g.activeInHierarchy).ToList())
			{
				var mf = g.GetComponent<MeshFilter>();
				// Unity's raycasts test colliders; this stub tests each active object's MeshFilter
				// mesh instead, giving at most one hit per object at its nearest triangle.
				if (mf == null || mf.mesh == null) continue;
				Matrix4x4 m = g.transform.localToWorldMatrix;
				Vector3[] v = mf.mesh.vertices.Select(p => m.MultiplyPoint3x4(p)).ToArray();
				int[] t = mf.mesh.triangles;
				float best = float.MaxValue;
				for (int i = 0; i + 2 < t.Length; i += 3)
				{
					float dist = Intersect(origin, d, v[t[i]], v[t[i + 1]], v[t[i + 2]]);
					if (dist >= 0 && dist <= maxDistance && dist < best) best = dist;
				}
				if (best < float.MaxValue) hits.Add(new RaycastHit { transform = g.transform, point = origin + d * best, distance = best });
			}
			return hits.ToArray();
		}
		static float Intersect(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
			float det = Vector3.Dot(e1, p);
			// Triangles are hit from either side, while in Unity a mesh collider is hit only from
			// the front face by default.
			if (Math.Abs(det) < 1e-8f) return -1;
			Vector3 s = o - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < 0 || u > 1) return -1;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(d, q) / det;
			if (w < 0 || u + w > 1) return -1;
			return Vector3.Dot(e2, q) / det;
		}
	}
}
