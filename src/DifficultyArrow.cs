using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces the lane the ball reached, in the lane's colour, for a moment.
/// </summary>
public class DifficultyArrow : MonoBehaviour
{
	public Text label;
	public Image arrow;
	public float showTime = 1.5f;

	public void ShowDifficulty(string text, Color color)
	{
		label.text = text;
		label.color = color;
		arrow.color = color;
		gameObject.SetActive(true);

		StopAllCoroutines();
		StartCoroutine(HideAfter(showTime));
	}

	IEnumerator HideAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		gameObject.SetActive(false);
	}
}
