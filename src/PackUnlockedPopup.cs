/*
 * Shows a pack-unlocked message with the pack name. It either hides the star widgets or animates a
 * star counter up to the required count. Callers supply the counter and name through the Hashtable
 * keys declared here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackUnlockedPopup : MenuPanel
{
	public const string NeededStarsData = "neededStars";
	public const string LevelPackNameData = "levelPackName";
	public const string WithoutStarsData = "withoutStars";

	public Text starsText;
	public Text packNameText;
	public GameObject[] hideIfWithoutStars;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);

		// This cast runs even when stars are hidden, so the key is always required.
		int neededStars = (int)data[NeededStarsData];
		string packName = (string)data[LevelPackNameData];

		packNameText.text = packName;

		// The key's presence alone selects this branch, whatever its value.
		if(data.ContainsKey(WithoutStarsData))
		{
			for (int i = 0; i < hideIfWithoutStars.Length; i++)
			{
			    hideIfWithoutStars[i].gameObject.SetActive(false);
			}
		}
		else
		{
			StartCoroutine(RollUpStarsCoroutine(neededStars, 1.0f));
		}
	}

	private IEnumerator RollUpStarsCoroutine(int stars, float seconds)
	{
		// The delay spreads the count over the given seconds. For example, 20 stars over 1 second
		// gives 0.05 seconds per step, showing 0/20 through 20/20 in 21 updates.
		float delay = seconds / stars;
		int current = 0;

		while(current <= stars)
		{
			starsText.text = string.Format("{0}/{1}", current, stars);
			current++;
			yield return new WaitForSeconds(delay);
		}
	}
}
