using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the run's points, coins and progress, keeps the last checkpoint, adds each coin to the
/// player's coins, and keeps the run's result through SaveManager when the game ends.
/// </summary>
public class PlayStatsController : MonoBehaviour
{
	[HideInInspector]
	public PlayStats playStats = new PlayStats();
	[HideInInspector]
	public PlayStats lastCheckpoint;

	public System.Action onPlayStatsChanged = () => {};

	public void Init(PlayStats checkpoint)
	{
		playStats = checkpoint != null ? new PlayStats(checkpoint) : new PlayStats();
		lastCheckpoint = checkpoint;

		GameController.Instance.onPickup += OnPickup;
		GameController.Instance.onGameEnded += OnGameEnded;
	}

	public bool IsCheckpointAvailable()
	{
		return lastCheckpoint != null;
	}

	public void SaveCheckpoint(Position position)
	{
		playStats.lastCheckpointPosition = position;
		playStats.lastCheckpointValue = GameController.Instance.levelController.level.data.checkpointValues[position];
		lastCheckpoint = new PlayStats(playStats);

		onPlayStatsChanged();
	}

	public void SetProgress(float progress)
	{
		playStats.progress = progress;

		onPlayStatsChanged();
	}

	void OnPickup(TileData tileData)
	{
		GameController game = GameController.Instance;
		if (tileData.pickupData.type == PickupType.Coin)
		{
			playStats.coinsCollected.AddLast(tileData.position);

			// A coin is kept at once, so the coin counter shows it during the run and it stays
			// picked up whatever ends the run.
			SaveData.PositionForSave coin = new SaveData.PositionForSave(tileData.position);
			if (game.IsNormalStage)
			{
				SaveManager.Instance.GetLevelProgress(game.stageData.levelPackNumber, game.stageData.levelNumber).pickedUpCoins.Add(coin);
				SaveManager.Instance.AddCoinsOutsideOfStage(1);
			}
			else if (game.IsDailyChallenge)
			{
				SaveManager.Instance.GetDailyChallengeProgress().pickedUpCoins.Add(coin);
				SaveManager.Instance.AddCoinsOutsideOfStage(1);
			}
		}
		else
		{
			playStats.pointsCollected.AddLast(tileData.position);
		}

		onPlayStatsChanged();
	}

	void OnGameEnded(bool success)
	{
		GameController game = GameController.Instance;
		List<Position> coins = new List<Position>(playStats.coinsCollected);
		Logger.Log((success ? "Run finished: " : "Ball fell, run over: ") + Mathf.RoundToInt(playStats.progress * 100f) + "%, " + playStats.NumberOfPointsCollected + " points, " + coins.Count + " coins");

		// The coins were added as they were picked up; only a finished run's points count.
		if (game.IsNormalStage)
		{
			SaveManager.Instance.RegisterLevelResult(game.stageData.levelPackNumber, game.stageData.levelNumber, success, success ? playStats.NumberOfPointsCollected : 0, coins, 0);
		}
		else if (game.IsDailyChallenge)
		{
			SaveManager.Instance.RegisterDailyResult(Mathf.RoundToInt(playStats.progress * 100f), success, coins, 0);
		}
		else if (game.IsTutorial)
		{
			SaveManager.Instance.RegisterTutorialResult(game.tutorialData.sectionNumber, success);
		}
	}
}
