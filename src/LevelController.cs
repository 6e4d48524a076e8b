using UnityEngine;

/// <summary>
/// Builds the run's level (or takes over the one kept from the run before a restart), marks the
/// pickups already collected, and moves the ball at each beat.
/// </summary>
public class LevelController : MonoBehaviour, IBeatListener
{
	public Level levelPrefab;

	[HideInInspector]
	public Level level;

	/// <summary>
	/// The last column that holds a tile: landing there finishes the level.
	/// </summary>
	public int LastColumn
	{
		get
		{
			int lastColumn = 0;
			foreach (Tile tile in level.GetTiles())
			{
				lastColumn = Mathf.Max(lastColumn, tile.data.position.index);
			}
			return lastColumn;
		}
	}

	public void BuildLevel(LevelData levelData)
	{
		level = Instantiate(levelPrefab);
		level.transform.SetParent(transform, false);
		level.data = levelData;

		MarkCollectedPickups();
		level.CreateTiles();

		GameController.Instance.onPickup += OnPickup;
	}

	public void BuildLevel(Level persistentLevel)
	{
		level = persistentLevel;
		level.transform.SetParent(transform, false);

		MarkCollectedPickups();

		foreach (Tile tile in level.GetTiles())
		{
			Pickup pickup = tile.GetComponentInChildren<Pickup>(true);
			if (pickup != null)
			{
				pickup.pickupGraphics.SetActive(!pickup.data.isPickedUp);
				pickup.pickupParticle.SetActive(false);
			}
		}

		GameController.Instance.onPickup += OnPickup;
	}

	void OnPickup(TileData tileData)
	{
		level.GetTile(tileData.position).GetComponentInChildren<Pickup>().DoPickup();
	}

	/// <summary>
	/// A pickup counts as taken when the save keeps its coin, or when the checkpoint the run
	/// restarts from had collected it; every other one is there again.
	/// </summary>
	void MarkCollectedPickups()
	{
		GameController game = GameController.Instance;
		PlayStats checkpoint = game.SavedCheckpointAfterRestart;

		foreach (TileData tileData in level.data.tiles)
		{
			if (tileData == null || tileData.pickupData == null)
			{
				continue;
			}

			Position position = tileData.position;
			bool pickedUp = checkpoint != null && (checkpoint.pointsCollected.Contains(position) || checkpoint.coinsCollected.Contains(position));

			if (tileData.pickupData.type == PickupType.Coin)
			{
				if (game.IsNormalStage)
				{
					pickedUp |= SaveManager.Instance.IsCoinCollected(game.stageData.levelPackNumber, game.stageData.levelNumber, position);
				}
				else if (game.IsDailyChallenge)
				{
					pickedUp |= SaveManager.Instance.IsDailyCoinCollected(position);
				}
			}

			tileData.pickupData.isPickedUp = pickedUp;
		}
	}

	public void OnBeat(int beatNumber, float beatTime)
	{
		GameController.Instance.ballController.OnBeat(beatTime);
	}
}
