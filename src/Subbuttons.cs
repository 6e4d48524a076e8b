using UnityEngine;

/// <summary>
/// The Google Play sub-buttons (achievements, leaderboards, log out) that the Google Play button
/// folds out and in.
/// </summary>
public class Subbuttons : MonoBehaviour
{
	public GameObject[] buttons;

	private bool opened;

	public bool IsOpened
	{
		get { return opened; }
	}

	public void Reset()
	{
		Close();
	}

	public void Toggle()
	{
		SetOpened(!opened);
	}

	public void Close()
	{
		SetOpened(false);
	}

	private void SetOpened(bool open)
	{
		opened = open;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetActive(open);
		}
	}
}
