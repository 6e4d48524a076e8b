using System.Collections.Generic;

/// <summary>
/// A level as it is stored: the grid size, two digits per cell, the pickups as "delta:type," pairs
/// and the checkpoint values.
/// </summary>
public class SerializedLevelData
{
	public class Property
	{
		public int width;
		public int height;
	}

	public Property property;
	public string tiles;
	public string pickups;
	public Dictionary<Position, int> checkpointValues;

	public SerializedLevelData()
	{
		property = new Property();
		tiles = string.Empty;
		pickups = string.Empty;
		checkpointValues = new Dictionary<Position, int>();
	}
}
