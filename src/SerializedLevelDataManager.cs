/*
 * Converts level tile grids to and from a compact JSON file handled by FileManager. Saving walks
 * the grid column by column. It writes each tile type as two digits into one string and each
 * pickup as an offset:type entry in another, then serializes the result with FullSerializer.
 * Loading parses the JSON, rebuilds the offsets into flat tile indices, and refills the grid in
 * the same order, so the save and load loops must keep matching order.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using ALLETOR;

public class SerializedLevelDataManager
{
	private fsSerializer serializer;

	public SerializedLevelDataManager()
	{
		serializer = new fsSerializer();
	}

	public bool SaveLevelData(string fileName, Level level, Dictionary<Position, int> checkpointValues, bool overrideOldSave = true, bool createBackup = false, FileManager.DirectoryType directoryType = FileManager.DirectoryType.Persistent, FileManager.FileType fileType = FileManager.FileType.Normal)
	{
		// Builds the dense grid from the level's tiles first, then saves it through the LevelData
		// overload.
		return SaveLevelData(fileName, ConvertTilesToLevelData(level.GetTiles(), checkpointValues), overrideOldSave, createBackup, directoryType, fileType);
	}

	public bool SaveLevelData(string fileName, LevelData levelData, bool overrideOldSave = true, bool createBackup = false, FileManager.DirectoryType directoryType = FileManager.DirectoryType.Persistent, FileManager.FileType fileType = FileManager.FileType.Normal)
	{
		SerializedLevelData serializedLevelData = new SerializedLevelData();
		serializedLevelData.property.width = levelData.tiles.GetLength(0);
		serializedLevelData.property.height = levelData.tiles.GetLength(1);


		int i = 0;
		int lastIndex = -1;
		for (int x = 0; x<levelData.tiles.GetLength(0); x++)
		{
			for (int y = 0; y<levelData.tiles.GetLength(1); y++)
			{
				int type = (int) levelData.tiles[x,y].type;
				// Each type takes exactly two characters, e.g. 7 becomes 07, because the loader
				// reads the string in fixed pairs; this holds for type values 0 to 99.
				serializedLevelData.tiles += String.Format("{0:00}", type);

				PickupData pickupData = null;
				if ((pickupData = levelData.tiles[x,y].pickupData) != null)
				{
					// The first pickup stores its flat index and each later one stores the
					// distance from the previous pickup: pickups at flat indices 3, 7 and 12 are
					// written as 3:t,4:t,5:t, with t being each pickup's type.
					int index = i;
					if (lastIndex > -1)
					{
						index = i - lastIndex;
					}

					serializedLevelData.pickups += Convert.ToString (index) + ":" + Convert.ToString((int)pickupData.type) + ",";
					lastIndex = i;
				}

				// i counts every tile, not only pickups, so the flat index is x times the height
				// plus y.
				i++;
			}
		}

		serializedLevelData.checkpointValues = levelData.checkpointValues;


		string contents = Serialize(serializedLevelData);


		return FileManager.Save(fileName, contents, directoryType, fileType, overrideOldSave, createBackup);
	}
		
	public LevelData LoadLevelData(string fileName, FileManager.DirectoryType directoryType = FileManager.DirectoryType.Persistent, FileManager.FileType fileType = FileManager.FileType.Normal)
	{
		LevelData levelData = new LevelData();

		string contents = FileManager.Load(fileName, directoryType, fileType);

		SerializedLevelData serializedLevelData = Deserialize(contents);

		levelData.tiles = new TileData[serializedLevelData.property.width, serializedLevelData.property.height];

		// The trailing comma leaves an empty last piece, which has no colon and is skipped below.
		string[] leadingSplited = serializedLevelData.pickups.Split(',');

		Dictionary<int, PickupType> dict = new Dictionary<int, PickupType>();

		int startIndex = 0;
		for (int q = 0; q < leadingSplited.Length; q++)
		{
			if (leadingSplited[q] != null)
			{
				string[] subSplitArr = leadingSplited[q].Split(':');
				if (subSplitArr.Length < 2)
					continue;
				// Summing the offsets restores the flat indices, e.g. 3, 4, 5 gives 3, 7, 12.
				startIndex += Convert.ToInt32(subSplitArr[0]);
				PickupType type = (PickupType)System.Convert.ToInt32(subSplitArr[1]);
				dict.Add(startIndex, type);
			}
		}

		int tileDataStartIndex = 0;
		int startIndexCounter = 0;



		for (int x = 0; x<levelData.tiles.GetLength(0); x++)
		{
			for (int y = 0; y<levelData.tiles.GetLength(1); y++)
			{
				try
				{
					// Reads this tile's two characters and parses them together, so 07 gives type
					// 7.
					int type = System.Convert.ToInt32(serializedLevelData.tiles[tileDataStartIndex].ToString() + serializedLevelData.tiles[tileDataStartIndex + 1].ToString());
					levelData.tiles[x,y] = new TileData(x,y, (TileType)type);


					PickupType pickupType;

					if (dict.TryGetValue(startIndexCounter, out pickupType))
					{
						levelData.tiles[x,y].pickupData = new PickupData(pickupType);
					}
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}

				tileDataStartIndex += 2;
				startIndexCounter++;
			}
		}

		levelData.checkpointValues = serializedLevelData.checkpointValues;


		return levelData;
	}

	private string Serialize(SerializedLevelData serializedLevelData)
	{
		Logger.Log("Serialize: " + serializedLevelData);
		fsData data;
		fsResult result = serializer.TrySerialize(serializedLevelData, out data);
		// Results are asserted only when DebugMode.IsDebug is set.
		if (DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		return fsJsonPrinter.CompressedJson(data);
	}

	private SerializedLevelData Deserialize(string content)
	{
		fsData parsedData;
		fsResult result = fsJsonParser.Parse(content, out parsedData);
		if (DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		SerializedLevelData serializedLevelData = null;
		result = serializer.TryDeserialize(parsedData, ref serializedLevelData);
		if (DebugMode.IsDebug)
		{
			result.AssertSuccessWithoutWarnings();
		}

		return serializedLevelData;
	}

	/// <summary>
	/// The grid is sized to the largest index and height plus one, e.g. tiles reaching index 4 and
	/// height 2 give a 5 by 3 grid, and cells without a tile become Empty.
	/// </summary>
	public LevelData ConvertTilesToLevelData(List<Tile> tiles, Dictionary<Position, int> checkpointValues)
	{
		LevelData levelData = new LevelData();

		int maxIndex = 0;
		int maxHeight = 0;

		foreach(Tile tile in tiles)
		{
			if (tile.data.position.index > maxIndex)
			{
				maxIndex = tile.data.position.index;
			}

			if (tile.data.position.height > maxHeight)
			{
				maxHeight = tile.data.position.height;
			}
		}

		levelData.tiles = new TileData[maxIndex+1, maxHeight+1];

		for (int i = 0; i < levelData.tiles.GetLength(0); i++)
		{
			for (int j = 0; j < levelData.tiles.GetLength(1); j++)
			{
				levelData.tiles[i,j] = new TileData(i, j, TileType.Empty);
			}
		}

		foreach(Tile tile in tiles)
		{
			int index = tile.data.position.index;
			int height = tile.data.position.height;
			levelData.tiles[index, height] = new TileData(index, height, tile.data.type);
			// The tile's PickupData object is shared with the grid, not cloned, and a later tile
			// at the same position overwrites an earlier one.
			levelData.tiles[index, height].pickupData = tile.data.pickupData;
		}

		levelData.checkpointValues = checkpointValues;

		return levelData;
	}
}
