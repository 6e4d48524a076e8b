using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Popup telling the player how many coins are missing. It is opened with the shortfall under
/// "difference" (PackLockedPopup, CharacterSelectGui, SlotmachineGui).
/// </summary>
public class NotEnoughCoinsPopup : MenuPanel {
	public Text differenceText;

	public override void OnOpened(Hashtable data) {
		base.OnOpened(data);

		int difference = (int)data["difference"];
		differenceText.text = difference.ToString();
	}
}
