// Stand-in for Unity's rendering, animation and audio types (Camera, Canvas, CanvasGroup, RectTransformUtility, Renderer, Material, Texture, Texture2D, Sprite, Animator, Animation, ParticleSystem, AudioSource, AudioClip): plain data holders, nothing is drawn or played.
using System;
using System.Collections.Generic;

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

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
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

	public class Texture : Object { }

	/// <summary>Keeps the PNG it was given; EncodeToPNG gives it back (a blank 1x1 PNG when it has none: nothing is drawn here).</summary>
	public class Texture2D : Texture
	{
		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		byte[] m_Png;

		public Texture2D(int width, int height) { }

		/// <summary>Takes a PNG; other bytes leave a blank texture and return false.</summary>
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length > 8 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			m_Png = png ? data : null;
			return png;
		}

		public byte[] EncodeToPNG() => m_Png ?? BlankPng;
	}

	/// <summary>An image by name (missing art: a blank placeholder).</summary>
	public class Sprite : Object { }

	/// <summary>A sound by name (missing sound: a silent placeholder).</summary>
	public class AudioClip : Object { }

	/// <summary>Only a field type here: the game plays its sounds through AndroidNativeAudio.</summary>
	public class AudioSource : Behaviour { }

	/// <summary>Keeps the state it was told to play and its parameters (a trigger is a bool that stays set, as Unity stores it).</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized] string m_State = "";
		[SerializeField] float m_Speed = 1f;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;

		public void Play(string stateName) { m_State = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { m_State = stateName; }
	}

	/// <summary>Legacy animation: remembers the clip it plays until stopped.</summary>
	public class Animation : Behaviour
	{
		[NonSerialized] string m_Playing;

		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop() { m_Playing = null; }
	}

	/// <summary>Only a field type here.</summary>
	public class ParticleSystem : Component { }
}
