using System;
using UnityEngine;

/// <summary>
/// Today's daily challenge. Today is the phone's date; the first call on a new day starts the
/// day's challenge afresh in the save, with no difficulty chosen.
/// </summary>
public class DailyEventController : MonoBehaviour
{
	private static DailyEventController instance = null;

	public static DailyEventController Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<DailyEventController>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public DailyChallengeData GetDailyChallengeDataForToday()
	{
		long today = DateTime.Now.Date.Ticks;
		if (SaveManager.Instance.GetDailyChallenge().lastLaunchTime != today)
		{
			SaveManager.Instance.StartNewDailyChallenge(today);
		}

		DailyChallengeData dailyChallengeData = new DailyChallengeData();
		dailyChallengeData.difficulty = SaveManager.Instance.GetDailyChallengeDifficulty();
		return dailyChallengeData;
	}

	public string GetNextDayFormattedCountown()
	{
		TimeSpan left = DateTime.Now.Date.AddDays(1) - DateTime.Now;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
