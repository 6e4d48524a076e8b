using UnityEngine;

/// <summary>
/// A button over the game (menu, music, play) that comes in and goes away.
/// </summary>
public class IngameMenuButton : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
