using UnityEngine;
using System;
using SmartLocalization;

/// <summary>
/// The menu scene's screens (guiLayer) and popups (popupLayer), and the message popup shared by
/// every panel.
/// </summary>
public class MenuSystem : MonoBehaviour
{
	public MenuLayer guiLayer;
	public MenuLayer popupLayer;
	public MessagePopup messagePopup;

	/// <summary>
	/// onButton gets the 0-based index of the pressed button; the popup stays open until the caller
	/// closes it.
	/// </summary>
	public void ShowPopupMessage(MessagePopup.IconType icon, string message, int buttonCount, Color[] buttonColors, string[] buttonTexts, Action<int> onButton)
	{
		messagePopup.Setup(icon, message, buttonCount, buttonColors, buttonTexts, onButton);
		popupLayer.OpenPanel(messagePopup);
	}

	public void ShowNoConnectionDialog()
	{
		string message = LanguageManager.Instance.GetTextValue("Popup.NoConnection.Message");
		string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
		ShowPopupMessage(MessagePopup.IconType.Alert, message, 1, new Color[] { Color.green }, new string[] { ok },
			(int button) =>
			{
				popupLayer.CloseCurrent();
			}
		);
	}
}
