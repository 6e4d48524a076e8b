/// <summary>
/// Achievement ids; AchievementController unlocks one by its name string.
/// </summary>
public enum Achievements
{
	CollectEmAll
}
