/*
 * Editor game platform kept in memory: Login sets a signed-in flag and Logout clears it, unlocked
 * achievement ids gather in a list with no duplicates, and each call logs what it did instead of
 * showing a platform screen.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Editor game platform: sign-in always succeeds; achievements are kept and, like leaderboards, logged.
/// </summary>
public class EditorPlatform : GamePlatform
{
	private bool signedIn = false;
	private List<string> unlockedAchievements = new List<string>();

	/// <summary>
	/// Always succeeds at once and calls cb before returning, when cb is given.
	/// </summary>
	public override void Login(Action<GamePlatform.AsyncResult> cb)
	{
		signedIn = true;
		Logger.Log("EditorPlatform: signed in");
		if (cb != null)
		{
			cb(new AsyncResult { success = true });
		}
	}

	public override bool IsSignedIn()
	{
		return signedIn;
	}

	public override void Logout()
	{
		signedIn = false;
		Logger.Log("EditorPlatform: signed out");
	}

	public override void ShowAllAchievements()
	{
		// Lists the ids unlocked so far, in the order they were first unlocked.
		Logger.Log("EditorPlatform: achievements [" + string.Join(", ", unlockedAchievements.ToArray()) + "]");
	}

	public override void ShowAllLeaderboards(LeaderboardData.TimeScope s)
	{
		Logger.Log("EditorPlatform: leaderboards " + s);
	}

	/// <summary>
	/// Works only while signed in; otherwise success stays false and error says so, and repeating
	/// an id still succeeds without adding it twice.
	/// </summary>
	public override void UnlockAchievement(string id, Action<GamePlatform.AsyncResult> cb = null)
	{
		AsyncResult result = new AsyncResult();
		if (signedIn)
		{
			if (!unlockedAchievements.Contains(id))
			{
				unlockedAchievements.Add(id);
			}
			Logger.Log("EditorPlatform: achievement unlocked " + id);
			result.success = true;
		}
		else
		{
			result.error = "Not signed in";
		}
		if (cb != null)
		{
			cb(result);
		}
	}
}
