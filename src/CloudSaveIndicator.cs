using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the state of a cloud save sync: progress until the result, then success or error for
/// showSeconds.
/// </summary>
public class CloudSaveIndicator : MonoBehaviour
{
	public GameObject progress;
	public GameObject success;
	public GameObject error;
	public float showSeconds = 2f;

	// The hide coroutine stops with the screen, so the indicator is cleared with it.
	void OnDisable()
	{
		Show(null);
	}

	public void IndicateProgress()
	{
		Indicate(progress);
	}

	public void IndicateSuccess()
	{
		Indicate(success);
		StartCoroutine(HideAfter(showSeconds));
	}

	public void IndicateError()
	{
		Indicate(error);
		StartCoroutine(HideAfter(showSeconds));
	}

	private void Indicate(GameObject shown)
	{
		StopAllCoroutines();
		Show(shown);
	}

	private void Show(GameObject shown)
	{
		progress.SetActive(shown == progress);
		success.SetActive(shown == success);
		error.SetActive(shown == error);
	}

	private IEnumerator HideAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Show(null);
	}
}
