using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A built level: one child object with a Tile per filled cell, placed by the level config's tile
/// size (cell (i, h) at ((i + 0.5) * width, (h - 0.5) * height)), and a Pickup child on each tile
/// that has pickup data.
/// </summary>
public class Level : MonoBehaviour
{
	public LevelData data;
	public bool isInEditor;

	private Dictionary<Position, Tile> tiles = new Dictionary<Position, Tile>();

	public List<Tile> GetTiles()
	{
		return new List<Tile>(tiles.Values);
	}

	public Tile GetTile(Position position)
	{
		Tile tile;
		tiles.TryGetValue(position, out tile);
		return tile;
	}

	/// <summary>
	/// A tile for each filled cell of data.
	/// </summary>
	public void CreateTiles()
	{
		foreach (TileData tileData in data.tiles)
		{
			if (tileData != null && tileData.type != TileType.Empty)
			{
				CreateTile(tileData);
			}
		}
	}

	public void CreateTile(TileData tileData)
	{
		float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
		float tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;

		GameObject tileObject = new GameObject(TileName(tileData));
		tileObject.transform.SetParent(transform, false);
		tileObject.transform.localPosition = new Vector3(tileData.position.index * tileWidth + tileWidth / 2f, tileData.position.height * tileHeight - tileHeight / 2f, 0f);

		Tile tile = tileObject.AddComponent<Tile>();
		tile.data = tileData;

		if (tileData.pickupData != null)
		{
			// Built inactive, so Pickup's Awake finds its graphics and particle objects set.
			GameObject pickupObject = new GameObject("Pickup " + tileData.pickupData.type);
			pickupObject.SetActive(false);
			pickupObject.transform.SetParent(tileObject.transform, false);

			GameObject graphics = new GameObject("Graphics");
			graphics.transform.SetParent(pickupObject.transform, false);
			GameObject particle = new GameObject("Particle");
			particle.transform.SetParent(pickupObject.transform, false);

			Pickup pickup = pickupObject.AddComponent<Pickup>();
			pickup.data = tileData.pickupData;
			pickup.pickupGraphics = graphics;
			pickup.pickupParticle = particle;
			pickup.animator = pickupObject.AddComponent<Animator>();
			pickupObject.SetActive(true);

			if (tileData.pickupData.isPickedUp)
			{
				graphics.SetActive(false);
			}
		}

		Tile oldTile = GetTile(tileData.position);
		if (oldTile != null)
		{
			Destroy(oldTile.gameObject);
		}
		tiles[tileData.position] = tile;
	}

	public void DestroyTileAtPosition(Position position)
	{
		Tile tile = GetTile(position);
		if (tile != null)
		{
			tiles.Remove(position);
			Destroy(tile.gameObject);
		}
	}

	/// <summary>
	/// Refreshes the look of every tile after an edit: the top tile of a column is Grass, a tile
	/// with another one on it is Ground.
	/// </summary>
	public void Beautify()
	{
		foreach (Tile tile in GetTiles())
		{
			Position above = new Position(tile.data.position.index, tile.data.position.height + 1);
			tile.data.type = GetTile(above) != null ? TileType.Ground : TileType.Grass;
			tile.gameObject.name = TileName(tile.data);
		}
	}

	private static string TileName(TileData tileData)
	{
		return "Tile " + tileData.position.index + "," + tileData.position.height + " " + tileData.type;
	}
}
