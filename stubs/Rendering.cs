// Stands in for the Unity engine's rendering, plainly: nothing is drawn, but renderers, materials,
// textures, meshes and particle systems keep the state the scripts set and read. A frame read back
// is blank, and encodes to a valid PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object { }

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		readonly int width, height;
		byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		/// <summary>Reads the rendered frame, which is blank here.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { pixels = new byte[width * height * 3]; }

		public void Apply() { }

		/// <summary>The texture as an 8-bit RGB PNG.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				raw.Write(pixels, y * width * 3, width * 3);
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new List<byte>();
			header.AddRange(BigEndian(width));
			header.AddRange(BigEndian(height));
			header.AddRange(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(BigEndian((int)Crc(body)), 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class RenderTexture : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;

		public Material(string name) { this.name = name; }

		/// <summary>A copy of source, with its colours and texture.</summary>
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}

		/// <summary>A colour never set reads as clear black.</summary>
		public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0); }

		public void SetColor(string property, Color color) { colors[property] = color; }
	}

	/// <summary>
	/// sharedMaterial is shared with the clones; material is the renderer's own copy of it, made
	/// at first use.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool ownCopy;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownCopy = false; }
		}

		public Material material
		{
			get
			{
				if (!ownCopy && shared != null)
				{
					shared = new Material(shared);
					ownCopy = true;
				}
				return shared;
			}
			set { shared = value; ownCopy = true; }
		}
	}

	public class Mesh : Object
	{
		Vector2[] uvs = new Vector2[0];

		/// <summary>A copy of the texture coordinates; assign to change them.</summary>
		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = (Vector2[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool ownCopy;

		/// <summary>The filter's own copy of the shared mesh, made at first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownCopy && sharedMesh != null)
				{
					sharedMesh = new Mesh { name = sharedMesh.name, uv = sharedMesh.uv };
					ownCopy = true;
				}
				return sharedMesh;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool enableEmission = true;

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	/// <summary>Only the editor draws gizmos; at run time these do nothing.</summary>
	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
