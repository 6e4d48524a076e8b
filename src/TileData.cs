/// <summary>
/// A cell of a level: where it is, what fills it and what lies on it (no pickup when null).
/// </summary>
public class TileData
{
	public Position position;
	public TileType type;
	public PickupData pickupData;

	public TileData()
	{
	}

	public TileData(int index, int height, TileType type)
	{
		position = new Position(index, height);
		this.type = type;
	}

	public TileData CreateClone()
	{
		TileData clone = new TileData(position.index, position.height, type);
		if (pickupData != null)
		{
			clone.pickupData = pickupData.CreateClone();
		}
		return clone;
	}
}
