using UnityEngine;

/// <summary>
/// The tutorial sections' messages, the first one for section 1.
/// </summary>
public class SectionDatabase : MonoBehaviour
{
	public string[] tutorialMessages;

	private static SectionDatabase instance = null;

	public static SectionDatabase Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<SectionDatabase>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public string GetTutorialMessage(int sectionNumber)
	{
		return tutorialMessages[sectionNumber - 1];
	}
}
