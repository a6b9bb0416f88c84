// Stand-in for the Unity engine's components and assets that the scripts use: sprites, 2D bodies
// (no physics simulation: they keep isKinematic and the forces given), particles, animations,
// sound, canvas and textures. Nothing is rendered or heard; what would be is recorded.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
		public bool enabled = true;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 force;
		public float torque;

		/// <summary>
		/// Only sums the forces into a field; in Unity, AddForce moves the body over later physics
		/// steps and keeps no such sum.
		/// </summary>
		public void AddForce(Vector2 add)
		{
			force = new Vector2(force.x + add.x, force.y + add.y);
		}

		public void AddTorque(float add)
		{
			torque += add;
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;

		/// <summary>
		/// Sets the flag and nothing clears it, unlike Unity, where isPlaying turns false once the
		/// clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public struct Played
		{
			public AudioClip clip;
			public Vector3 position;
			public float volume;
		}

		// Every clip that would have played, in order.
		public static readonly List<Played> played = new List<Played>();

		/// <summary>
		/// Only records the call; Unity plays the clip from a temporary object at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			played.Add(new Played { clip = clip, position = position, volume = volume });
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1;
	}

	public class Texture2D : Object
	{
		public readonly int width;
		public readonly int height;
		private readonly Color32[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = new Color32((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255), (byte)(color.a * 255));
		}

		/// <summary>
		/// A PNG of the pixels as 8-bit RGBA, top row first (row 0 of the texture is the bottom).
		/// </summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				for (int y = height - 1; y >= 0; y--)
				{
					zlib.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						zlib.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			crc ^= 0xFFFFFFFF;
			png.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
			png.Write(body, 0, body.Length);
			png.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class RenderTexture : Object
	{
	}
}
