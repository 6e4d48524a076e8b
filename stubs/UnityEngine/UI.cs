// Stand-in for UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Toggle, Slider, InputField, ScrollRect, LayoutElement, ColorBlock, Navigation as plain data holders (nothing is drawn).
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

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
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
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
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
	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		/// <summary>Interactable, and no parent CanvasGroup says otherwise.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}

		public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);

		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData) => Press();
		public virtual void OnSubmit(BaseEventData eventData) => Press();
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	/// <summary>Keeps its normalized position; a drag moves it by the pointer's travel over the content's overflow (content size minus the view's size).</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[NonSerialized] Vector2 m_Position;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public Vector2 normalizedPosition { get { return m_Position; } set { m_Position = value; } }
		public float horizontalNormalizedPosition { get { return m_Position.x; } set { m_Position.x = value; } }

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content == null || !IsActive()) return;
			Vector2 view = ((RectTransform)transform).sizeDelta;
			Vector2 size = m_Content.sizeDelta;
			if (m_Horizontal && size.x > view.x) m_Position.x = Mathf.Clamp01(m_Position.x - eventData.delta.x / (size.x - view.x));
			if (m_Vertical && size.y > view.y) m_Position.y = Mathf.Clamp01(m_Position.y - eventData.delta.y / (size.y - view.y));
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;

		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}
}
