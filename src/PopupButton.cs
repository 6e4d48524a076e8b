/*
 * A message popup button that sends both keyboard submit and pointer clicks to its owning
 * MessagePopup, passing its own index. Initialize must run before any click, or parentPopup is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopupButton : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
	public Button button;
	public Text text;
	public Image ring;

	private MessagePopup parentPopup;
	private int buttonNumber;

	public void Initialize(MessagePopup popup, int number)
	{
		parentPopup = popup;
		buttonNumber = number;
	}

	public void SetColor(Color normalColor, Color pressedColor)
	{
		ColorBlock colors = ColorBlock.defaultColorBlock;
		colors.normalColor = normalColor;
		// The highlight shares the pressed colour, and the ring below uses it too.
		colors.highlightedColor = pressedColor;
		colors.pressedColor = pressedColor;
		button.colors = colors;

		ring.color = pressedColor;
	}

	public void SetText(string text)
	{
		this.text.text = text;
	}

	public void OnSubmit(BaseEventData eventData) 
	{
		ButtonClicked();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ButtonClicked();
	}

	private void ButtonClicked()
	{
		parentPopup.ButtonClicked(buttonNumber);
	}
}
