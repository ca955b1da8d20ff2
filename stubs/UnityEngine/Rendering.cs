// Stand-in for the engine's cameras, renderers, meshes, textures, text meshes, colliders and resources; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				GameObject go = Scene.all.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.camera != null);
				return go == null ? null : go.camera;
			}
		}

		/// <summary>
		/// Computed from the screen size alone, ignoring rect; Unity takes it from the camera's
		/// pixel rectangle.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Draws nothing; the behaviours on the camera's object get OnPostRender as after a real render.
		/// </summary>
		public void Render()
		{
			foreach(MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
				Scene.Send(mb, "OnPostRender");
		}
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material materialField;

		public Material material
		{
			get { return materialField ?? (materialField = new Material()); }
			set { materialField = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
			normals = new Vector3[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh meshField;

		public Mesh mesh
		{
			get { return meshField ?? (meshField = new Mesh()); }
			set { meshField = value; }
		}

		/// <summary>
		/// Returns the same field as mesh. In Unity, reading mesh hands back a copy of the shared
		/// mesh, which this stub never makes.
		/// </summary>
		public Mesh sharedMesh
		{
			get { return meshField; }
			set { meshField = value; }
		}
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width;
		public int height;
		public TextureWrapMode wrapMode;
	}

	public class RenderTexture : Texture
	{
		private RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public sealed class Texture2D : Texture
	{
		private Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// Does nothing, so the texture stays blank; Unity copies the pixels from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }

		/// <summary>
		/// A valid PNG of the texture's size with blank (transparent) pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, Math.Max(1, width));
			WriteInt(header, 4, Math.Max(1, height));
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using(ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + 4 * Math.Max(1, width)];
				for(int y = 0; y < Math.Max(1, height); y++)
					z.Write(row, 0, row.Length);
			}
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteInt(chunk, 0, data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for(int i = 4; i < data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for(int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(chunk, data.Length + 8, (int)~crc);
			s.Write(chunk, 0, chunk.Length);
		}
	}

	public sealed class TextAsset : Object
	{
		public byte[] bytes = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;
		public float lineSpacing = 1;
	}

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size = Vector2.one;
	}

	public static class Resources
	{
		/// <summary>
		/// Loads from the Resources folder beside the program: .json and .txt as TextAsset, .png as Texture2D.
		/// </summary>
		public static Object Load(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach(string ext in new[] { ".json", ".txt" })
			{
				if(File.Exists(basePath + ext))
					return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(basePath + ext) };
			}
			if(File.Exists(basePath + ".png"))
			{
				byte[] png = File.ReadAllBytes(basePath + ".png");
				int w = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
				int h = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
				return new Texture2D(w, h) { name = path };
			}
			return null;
		}

		public static void UnloadAsset(Object asset) { }
	}
}
