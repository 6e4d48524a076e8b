using System.Collections;
using UnityEngine;

/// <summary>
/// Chooses today's daily challenge difficulty: the choice is kept in the save for the day and the
/// challenge starts in scene 4.
/// </summary>
public class DifficutlySelectGui : MenuPanel
{
	public void ButtonEasyPressed()
	{
		SelectDifficulty(DailyChallengeDifficulty.Easy);
	}

	public void ButtonMediumPressed()
	{
		SelectDifficulty(DailyChallengeDifficulty.Medium);
	}

	public void ButtonHardPressed()
	{
		SelectDifficulty(DailyChallengeDifficulty.Hard);
	}

	void SelectDifficulty(DailyChallengeDifficulty difficulty)
	{
		SaveManager.Instance.SetDailyChallengeDifficulty(difficulty);
		DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();

		ScreenTransition.Instance.Cover();
		StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
	}

	IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
	{
		yield return new WaitForSeconds(seconds);

		Hashtable data = new Hashtable();
		data[GameController.DailyChallengeData] = dailyChallengeData;
		SceneLoader.LoadLevel(4, true, data);
	}
}
