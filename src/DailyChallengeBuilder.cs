using System;

/// <summary>
/// Builds the daily challenge's level from its day (the day the save's daily challenge started):
/// the same level all day, another one the next day. Its column tops stay in the lane of the
/// chosen difficulty and rise at most one tile a column, so every column can be reached.
/// </summary>
public class DailyChallengeBuilder
{
	private const int Columns = 40;
	private const int PointEvery = 4;
	private const int CoinEvery = 9;

	private static DailyChallengeBuilder instance = null;

	public static DailyChallengeBuilder Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DailyChallengeBuilder();
			}

			return instance;
		}
	}

	public LevelData Build(DailyChallengeData dailyChallengeData)
	{
		int day = (int)(SaveManager.Instance.GetDailyChallenge().lastLaunchTime / TimeSpan.TicksPerDay);
		Random random = new Random(day);

		ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
		LaneType lane = GetLaneType(dailyChallengeData.difficulty);
		int minHeight = 0;
		while (LaneCalculator.GetDifficultyForHeight(minHeight, config) < lane)
		{
			minHeight++;
		}
		int maxHeight = minHeight;
		while (LaneCalculator.GetDifficultyForHeight(maxHeight + 1, config) == lane)
		{
			maxHeight++;
		}

		LevelData levelData = new LevelData();
		levelData.tiles = new TileData[Columns, maxHeight + 1];

		int top = minHeight;
		for (int index = 0; index < Columns; index++)
		{
			if (index > 0)
			{
				top = Math.Max(minHeight, Math.Min(maxHeight, top + random.Next(-1, 2)));
			}

			for (int height = 0; height <= top; height++)
			{
				levelData.tiles[index, height] = new TileData(index, height, height == top ? TileType.Grass : TileType.Ground);
			}

			int pickupRoll = random.Next(CoinEvery * PointEvery);
			if (index > 0 && pickupRoll % CoinEvery == 0)
			{
				levelData.tiles[index, top].pickupData = new PickupData(PickupType.Coin);
			}
			else if (index > 0 && pickupRoll % PointEvery == 0)
			{
				levelData.tiles[index, top].pickupData = new PickupData(PickupType.Point);
			}
		}

		levelData.startPosition = new Position(0, minHeight);
		return levelData;
	}

	LaneType GetLaneType(DailyChallengeDifficulty difficulty)
	{
		switch (difficulty)
		{
			case DailyChallengeDifficulty.Easy:
				return LaneType.Easy;
			case DailyChallengeDifficulty.Medium:
				return LaneType.Medium;
			default:
				return LaneType.Hard;
		}
	}
}
