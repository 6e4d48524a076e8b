using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Popup shown past the last level pack: more packs are coming, with the stars collected against
/// the stars the next one will need. It is opened with "stars" and "collectedStars".
/// </summary>
public class ComingSoonPopup : MenuPanel {
	public Text starsText;

	public override void OnOpened(Hashtable data) {
		base.OnOpened(data);

		starsText.text = string.Format("{0}/{1}", data["collectedStars"], data["stars"]);
	}
}
