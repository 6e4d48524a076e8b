/// <summary>
/// The lanes of a level by height, from the lowest up.
/// </summary>
public enum LaneType
{
	Easy,
	Medium,
	Hard,
	Bonus
}
