using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A circle under the finger for a moment: green on the beat, red off it.
/// </summary>
public class TapCircle : MonoBehaviour
{
	public Image circle;
	public GameObject offBeatMark;
	public float showTime = 0.3f;

	public void Play(Color color, bool offBeat)
	{
		circle.color = color;
		offBeatMark.SetActive(offBeat);

		StopAllCoroutines();
		StartCoroutine(HideAfter(showTime));
	}

	IEnumerator HideAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		gameObject.SetActive(false);
	}
}
