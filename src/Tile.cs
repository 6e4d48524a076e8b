using UnityEngine;

/// <summary>
/// One built tile of a level.
/// </summary>
public class Tile : MonoBehaviour
{
	public TileData data;
}
