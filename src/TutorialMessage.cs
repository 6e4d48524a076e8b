using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial section's message, shown while a tutorial section plays.
/// </summary>
public class TutorialMessage : MonoBehaviour
{
	public Text message;

	void OnEnable()
	{
		if (GameController.Instance.IsTutorial)
		{
			message.text = SectionDatabase.Instance.GetTutorialMessage(GameController.Instance.tutorialData.sectionNumber);
		}
	}
}
