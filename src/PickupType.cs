/// <summary>
/// What lies on a tile: a coin, or a point the stage's stars count. Values run from 0 without gaps.
/// </summary>
public enum PickupType
{
	Coin = 0,
	Point = 1
}
