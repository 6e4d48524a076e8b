/*
 * Keeps one run's progress fraction, the positions of collected points and coins, and the last
 * checkpoint. The copy constructor gives a checkpoint restart its own lists, so the new run never
 * adds to the old run's collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayStats {
	public float progress;
	public LinkedList<Position> pointsCollected = new LinkedList<Position>();
	public LinkedList<Position> coinsCollected = new LinkedList<Position>();
	
	/* saves the last checkpoint data in case player respawns */
	public Position? lastCheckpointPosition;
	/// <summary>
	/// -1 means no checkpoint has been recorded yet.
	/// </summary>
	public int lastCheckpointValue = -1;
	
	/* modifier */
	public bool dailyCoinsDoubled;

	
	public PlayStats() {
		progress = 0.0f;
		pointsCollected = new LinkedList<Position>();
		coinsCollected = new LinkedList<Position>();
		lastCheckpointPosition = null;
		lastCheckpointValue = -1;
		
		dailyCoinsDoubled = false;
	}

	/// <summary>
	/// Position is a value type (it is used as Position?), so each list entry and the checkpoint
	/// position are copied.
	/// </summary>
	public PlayStats(PlayStats other) {
		progress = other.progress;

		pointsCollected = new LinkedList<Position>();
		foreach (Position point in other.pointsCollected) {
			pointsCollected.AddLast(point);
		}

		coinsCollected = new LinkedList<Position>();
		foreach (Position coin in other.coinsCollected) {
			coinsCollected.AddLast(coin);
		}

		lastCheckpointPosition = other.lastCheckpointPosition;
		lastCheckpointValue = other.lastCheckpointValue;
		dailyCoinsDoubled = other.dailyCoinsDoubled;
	}
	
	/// <summary>
	/// Counts are list lengths, so each recorded position counts once.
	/// </summary>
	public int NumberOfPointsCollected {
		get {
			return pointsCollected.Count;
		}
	}
	
	public int NumberOfCoinsCollected {
		get {
			return coinsCollected.Count;
		}
	}
}
