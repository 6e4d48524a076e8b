// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider, ScrollRect, ColorBlock, Navigation as plain data holders (nothing is drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor;
		[SerializeField] Color m_HighlightedColor;
		[SerializeField] Color m_PressedColor;
		[SerializeField] Color m_DisabledColor;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			m_NormalColor = new Color(1f, 1f, 1f, 1f),
			m_HighlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			m_PressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
			m_DisabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
		};
	}

	[Serializable]
	public struct Navigation
	{
		/// <summary>
		/// Unity's enum also has None, Horizontal and Vertical (0 to 2), which are absent here.
		/// </summary>
		public enum Mode
		{
			Automatic = 3,
			Explicit = 4
		}

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

		public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;

		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_Value;

		/// <summary>
		/// The value is always clamped to 0..1 here, while Unity clamps to minValue..maxValue,
		/// which default to 0 and 1 and do not exist in this stub.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[NonSerialized] float m_HorizontalPosition;

		/// <summary>
		/// The value is only stored here, while Unity works it out from the content and viewport
		/// bounds.
		/// </summary>
		public float horizontalNormalizedPosition { get { return m_HorizontalPosition; } set { m_HorizontalPosition = value; } }
	}
}
