/// <summary>
/// Holds only the TimeScope enum, whose sole scope is AllTime.
/// </summary>
public class LeaderboardData
{
	public enum TimeScope
	{
		AllTime
	}
}
