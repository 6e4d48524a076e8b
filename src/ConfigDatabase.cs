using System;
using UnityEngine;

/// <summary>
/// The game's settings: stages per pack, tutorial sections, stage points and stars, tile size and
/// lanes, pack unlock requirements, the slot machine's price and the store's coin packs.
/// </summary>
public class ConfigDatabase : MonoBehaviour
{
	[Serializable]
	public class TutorialConfig
	{
		public int firstTutorial;
		public int lastTutorial;
	}

	/// <summary>
	/// Points for one, two and three stars, and the most points a stage holds.
	/// </summary>
	[Serializable]
	public class PointsConfig
	{
		public int easyPoints;
		public int mediumPoints;
		public int hardPoints;
		public int TotalPoints;
	}

	/// <summary>
	/// Tile size in world units, and the heights where the medium, hard and bonus lanes begin
	/// (below mediumLaneHeight is the easy lane).
	/// </summary>
	[Serializable]
	public class LevelConfig
	{
		public float tileWidth;
		public float tileHeight;
		public int mediumLaneHeight;
		public int hardLaneHeight;
		public int bonusLaneHeight;
	}

	/// <summary>
	/// Stars needed to unlock each pack, one entry more than there are packs.
	/// </summary>
	[Serializable]
	public class ProgressConfig
	{
		public int[] levelpackRequirements;
	}

	[Serializable]
	public class SlotmachineConfig
	{
		public int characterCost;
	}

	[Serializable]
	public class StoreCoinsConfig
	{
		public int smallCoins_300;
		public int smallCoins;
		public int mediumCoins;
		public int largeCoins;
	}

	public int stagesInPack;
	public TutorialConfig tutorialConfig;
	public PointsConfig pointsConfig;
	public LevelConfig levelConfig;
	public ProgressConfig progressConfig;
	public SlotmachineConfig slotmachineConfig;
	public StoreCoinsConfig storeCoinsConfig;
	public StoreCoinsConfig storeCoinsPriceConfig;

	private static ConfigDatabase instance = null;

	public static ConfigDatabase Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<ConfigDatabase>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}
}
