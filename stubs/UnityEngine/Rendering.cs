// Stand-in for Unity's rendering, animation and audio types (Camera, Canvas, CanvasGroup, RectTransformUtility, Renderer, Material, Texture2D, Sprite, Animator, Animation, ParticleSystem, AudioSource, AudioClip): plain data holders, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	/// <summary>An orthographic camera: screen (0,0)-(Screen.width,Screen.height) spans orthographicSize*2 world units vertically around the camera position.</summary>
	public class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Object o in Player.FindLive(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		float UnitsPerPixel => m_OrthographicSize * 2f / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * u, c.y + (position.y - Screen.height / 2f) * u, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3((position.x - c.x) / u + Screen.width / 2f, (position.y - c.y) / u + Screen.height / 2f, position.z - c.z);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_Camera;
		[SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}

	public static class RectTransformUtility
	{
		/// <summary>The screen point in the rectangle's local space: through the camera when one is given, else screen pixels are world units (overlay canvas).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 s = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(s.x, s.y);
		}
	}

	public class Material : Object
	{
		[SerializeField] Texture m_MainTexture;

		public Material() { m_Name = "Default-Material"; }

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;

		/// <summary>The renderer's own material (made on first use).</summary>
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public int width => m_Width;
		public int height => m_Height;
	}

	/// <summary>Keeps its size and the image bytes it was given; EncodeToPNG gives those bytes back (or a blank PNG of its size).</summary>
	public class Texture2D : Texture
	{
		byte[] m_Png;

		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

		/// <summary>Takes a PNG or JPEG and resizes the texture to the image's size; other bytes leave an 8x8 texture and return false.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				m_Png = data;
				return true;
			}
			if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) break;
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						m_Height = (data[i + 5] << 8) | data[i + 6];
						m_Width = (data[i + 7] << 8) | data[i + 8];
						m_Png = null;
						return true;
					}
					i += 2 + len;
				}
			}
			m_Width = 8;
			m_Height = 8;
			m_Png = null;
			return false;
		}

		public byte[] EncodeToPNG() => m_Png ?? BlankPng(Math.Max(1, m_Width), Math.Max(1, m_Height));

		static byte[] BlankPng(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, w);
			WriteInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] td = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
			Array.Copy(data, 0, td, 4, data.Length);
			s.Write(td, 0, td.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32(td));
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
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

	/// <summary>An image by name (missing art: a blank placeholder over a blank texture).</summary>
	public class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture = new Texture2D(2, 2);

		public Texture2D texture => m_Texture;
	}

	/// <summary>A sound by name (missing sound: a silent placeholder).</summary>
	public class AudioClip : Object
	{
		public float length => 0f;
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		[NonSerialized] bool m_Playing;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying => m_Playing;

		public void Play() { m_Playing = m_Clip != null; }
		public void Stop() { m_Playing = false; }
	}

	/// <summary>Keeps the state it was told to play and its parameters (triggers are bools until reset, as Unity stores them).</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[NonSerialized] readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		[NonSerialized] string m_State = "";
		[SerializeField] float m_Speed = 1f;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void ResetTrigger(string name) { m_Bools[name] = false; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public int GetInteger(string name) => m_Ints.TryGetValue(name, out int v) ? v : 0;

		public void Play(string stateName) { m_State = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { m_State = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_State);
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;
		internal AnimatorStateInfo(string name) { m_Name = name; }
		public bool IsName(string name) => m_Name == name;
	}

	/// <summary>Legacy animation: remembers the clip it plays until stopped.</summary>
	public class Animation : Behaviour
	{
		[NonSerialized] string m_Playing;

		public bool isPlaying => m_Playing != null;
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop() { m_Playing = null; }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool m_Playing;

		public bool isPlaying => m_Playing;
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}
}
