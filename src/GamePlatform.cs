/*
 * Game platform service for sign-in, achievements and leaderboards; asynchronous calls report
 * through an AsyncResult holding success or an error message.
 */
using System;

/// <summary>
/// Game platform service (sign-in, achievements, leaderboards).
/// </summary>
public abstract class GamePlatform
{
	public class AsyncResult
	{
		public bool success;
		public string error;
	}

	public abstract void Login(Action<GamePlatform.AsyncResult> cb);
	public abstract bool IsSignedIn();
	public abstract void Logout();
	public abstract void ShowAllAchievements();
	public abstract void ShowAllLeaderboards(LeaderboardData.TimeScope s);
	/// <summary>
	/// cb may be left null, and then no result is reported.
	/// </summary>
	public abstract void UnlockAchievement(string id, Action<GamePlatform.AsyncResult> cb = null);
}
