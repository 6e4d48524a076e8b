using System.Collections.Generic;
using ALLETOR;

/// <summary>
/// A level's grid of cells ([index, height]), its checkpoints (position to checkpoint value) and
/// the tile the ball starts on.
/// </summary>
public class LevelData
{
	public TileData[,] tiles;
	public Dictionary<Position, int> checkpointValues;
	public Position startPosition;

	public LevelData()
	{
		checkpointValues = new Dictionary<Position, int>();
	}

	/// <summary>
	/// Loads a level by name: an edited copy in the persistent folder first, else the shipped one.
	/// The ball starts on the top tile of the first column that has one.
	/// </summary>
	public static LevelData CreateFromSave(string resourceName)
	{
		FileManager.DirectoryType directoryType = FileManager.DirectoryType.Resources;
		if (FileManager.Exists(resourceName, FileManager.DirectoryType.Persistent, FileManager.FileType.Normal))
		{
			directoryType = FileManager.DirectoryType.Persistent;
		}

		LevelData levelData = new SerializedLevelDataManager().LoadLevelData(resourceName, directoryType, FileManager.FileType.Normal);
		levelData.startPosition = levelData.FindStartPosition();

		return levelData;
	}

	/// <summary>
	/// The top tile of a column, or -1 when the column is empty.
	/// </summary>
	public int GetTopHeight(int index)
	{
		for (int height = tiles.GetLength(1) - 1; height >= 0; height--)
		{
			TileData tile = tiles[index, height];
			if (tile != null && tile.type != TileType.Empty)
			{
				return height;
			}
		}

		return -1;
	}

	private Position FindStartPosition()
	{
		for (int index = 0; index < tiles.GetLength(0); index++)
		{
			int height = GetTopHeight(index);
			if (height >= 0)
			{
				return new Position(index, height);
			}
		}

		return new Position(0, 0);
	}
}
