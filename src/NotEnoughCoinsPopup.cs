using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Popup telling the player how many coins are missing. It is opened with the shortfall under
/// "difference" (PackLockedPopup, CharacterSelectGui, SlotmachineGui).
/// </summary>
public class NotEnoughCoinsPopup : MenuPanel {
	public const string DifferenceData = "difference";

	public Text differenceText;

	public override void OnOpened(Hashtable data) {
		base.OnOpened(data);

		int difference = (int)data[DifferenceData];
		differenceText.text = difference.ToString();
	}
}
