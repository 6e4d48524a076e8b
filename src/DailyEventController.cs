using System;
using UnityEngine;

/// <summary>
/// Today's daily challenge. Today is the phone's date; on a new day the day's challenge starts afresh
/// in the save, with no difficulty chosen, as soon as a scene with this controller is loaded.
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

	// After every Awake of the scene (the save is set up) and before any Start, so the menu shows
	// today's percent from its first frame.
	void OnLevelWasLoaded(int level)
	{
		StartNewDayIfNeeded();
	}

	private void StartNewDayIfNeeded()
	{
		long today = DateTime.Now.Date.Ticks;
		if (SaveManager.Instance.GetDailyChallenge().lastLaunchTime != today)
		{
			SaveManager.Instance.StartNewDailyChallenge(today);
		}
	}

	public DailyChallengeData GetDailyChallengeDataForToday()
	{
		StartNewDayIfNeeded();

		DailyChallengeData dailyChallengeData = new DailyChallengeData();
		dailyChallengeData.difficulty = SaveManager.Instance.GetDailyChallengeDifficulty();
		return dailyChallengeData;
	}

	public string GetNextDayFormattedCountdown()
	{
		TimeSpan left = DateTime.Now.Date.AddDays(1) - DateTime.Now;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
