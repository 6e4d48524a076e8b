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
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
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
		[SerializeField] float m_ColorMultiplier;
		[SerializeField] float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			m_NormalColor = new Color(1f, 1f, 1f, 1f),
			m_HighlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			m_PressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
			m_DisabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
			m_ColorMultiplier = 1f,
			m_FadeDuration = 0.1f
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
		[SerializeField] Selectable m_SelectOnDown;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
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
		[SerializeField] Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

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
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_WholeNumbers) v = Mathf.Round(v);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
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

	/// <summary>Keeps its normalized position; a drag moves it by the pointer's travel over the content's overflow (content width minus the view's width).</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Position;
		[NonSerialized] Vector2 m_Velocity;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			set
			{
				if (value == m_Position) return;
				m_Position = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_Position.x; }
			set { normalizedPosition = new Vector2(value, m_Position.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { normalizedPosition = new Vector2(m_Position.x, value); }
		}

		public void StopMovement() { m_Velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content == null || !IsActive()) return;
			Vector2 view = ((RectTransform)transform).sizeDelta;
			Vector2 size = m_Content.sizeDelta;
			Vector2 p = m_Position;
			if (m_Horizontal && size.x > view.x) p.x = Mathf.Clamp01(p.x - eventData.delta.x / (size.x - view.x));
			if (m_Vertical && size.y > view.y) p.y = Mathf.Clamp01(p.y - eventData.delta.y / (size.y - view.y));
			m_Velocity = eventData.delta / Player.FrameTime;
			normalizedPosition = p;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1f;
		[SerializeField] float m_MinHeight = -1f;
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;
		[SerializeField] float m_FlexibleWidth = -1f;
		[SerializeField] float m_FlexibleHeight = -1f;

		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
	}
}
