/// <summary>
/// DailyChallengeBuilder builds every value except Easy and Medium in the Hard lane.
/// </summary>
public enum DailyChallengeDifficulty
{
	Unselected,
	None,
	Easy,
	Medium,
	Hard
}
