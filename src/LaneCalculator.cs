/// <summary>
/// The lane of a height, from the level config's lane heights, and the tile colour of each lane.
/// </summary>
public static class LaneCalculator
{
	public static LaneType GetDifficultyForHeight(int height, ConfigDatabase.LevelConfig config)
	{
		if (height >= config.bonusLaneHeight)
		{
			return LaneType.Bonus;
		}
		if (height >= config.hardLaneHeight)
		{
			return LaneType.Hard;
		}
		if (height >= config.mediumLaneHeight)
		{
			return LaneType.Medium;
		}
		return LaneType.Easy;
	}

	public static ColorType GetColorForLaneType(LaneType laneType)
	{
		switch (laneType)
		{
			case LaneType.Medium:
				return ColorType.TileMedium;
			case LaneType.Hard:
				return ColorType.TileHard;
			case LaneType.Bonus:
				return ColorType.ButtonYellow;
			default:
				return ColorType.TileEasy;
		}
	}

	public static ColorType GetColorForHeight(int height, ConfigDatabase.LevelConfig config)
	{
		return GetColorForLaneType(GetDifficultyForHeight(height, config));
	}
}
