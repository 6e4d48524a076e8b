/// <summary>
/// What fills a cell. Level files keep each value in two digits, so values stay below 100.
/// Ground is a tile with another tile on it, Grass the top tile of a column.
/// </summary>
public enum TileType
{
	Empty = 0,
	Ground = 1,
	Grass = 2
}
