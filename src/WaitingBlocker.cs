using UnityEngine;

/// <summary>
/// A full-screen blocker shown while the menu waits for a connection check, a login or a purchase.
/// Showing it again while shown changes nothing, and one hide takes it away.
/// </summary>
public class WaitingBlocker : MonoBehaviour
{
	public GameObject blocker;

	private static WaitingBlocker instance;
	public static WaitingBlocker Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<WaitingBlocker>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void ShowWaitingBlocker()
	{
		blocker.SetActive(true);
		blocker.transform.SetAsLastSibling();
	}

	public void HideWaitingBlocker()
	{
		blocker.SetActive(false);
	}
}
