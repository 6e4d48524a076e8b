/// <summary>
/// Today's daily challenge: the difficulty chosen today, None until one is.
/// </summary>
public class DailyChallengeData
{
	public DailyChallengeDifficulty difficulty = DailyChallengeDifficulty.None;
}
