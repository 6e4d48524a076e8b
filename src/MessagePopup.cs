using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// The popup of MenuSystem.ShowPopupMessage: an icon, a message and up to buttons.Length buttons,
/// each reporting its index through ButtonClicked.
/// </summary>
public class MessagePopup : MenuPanel
{
	public enum IconType
	{
		Question,
		Info,
		Alert,
		Coins
	}

	public Text messageText;
	// One per IconType, in its order.
	public GameObject[] icons;
	public PopupButton[] buttons;

	private Action<int> onButton;

	public void Setup(IconType icon, string message, int buttonCount, Color[] buttonColors, string[] buttonTexts, Action<int> onButton)
	{
		this.onButton = onButton;
		messageText.text = message;

		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].SetActive(i == (int)icon);
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(i < buttonCount);
			if (i < buttonCount)
			{
				Color color = buttonColors[i];
				buttons[i].Initialize(this, i);
				buttons[i].SetColor(color, new Color(color.r * 0.8f, color.g * 0.8f, color.b * 0.8f, color.a));
				buttons[i].SetText(buttonTexts[i]);
			}
		}
	}

	public void ButtonClicked(int buttonNumber)
	{
		onButton(buttonNumber);
	}
}
