/*
 * Holds the whole player save as one FullSerializer object tree, grouped into nested section
 * classes for settings, player, music, characters, level and tutorial progress, and the daily
 * challenge. Most sections are reached through getters that create a missing section on first
 * access, so data that lacks a field still yields a usable object. GetProgressForLevel and
 * GetTutorialProgress likewise insert a fresh entry for an unknown key, so reading progress can
 * add to the save. Short fsProperty keys keep the JSON compact; if a key is changed, values stored
 * under the old key are no longer read into that field.
 */
using System;
using FullSerializer;
using System.Collections.Generic;

/// <summary>
/// Marks this model as version 1, with an empty list of earlier versions to migrate from.
/// </summary>
[fsObject("1", new Type[] {})]
public class SaveData
{
	[fsObject]
	public class SettingsSave
	{
		public float masterVolume;
		public float musicVolume;
		public float soundVolume;
		public string language;
		public bool tapIndicator;
		public CloudSaveAutoSync autoSync;

		/// <summary>
		/// A new settings section starts at full volume, with the tap indicator on, no language
		/// chosen and cloud auto-sync undecided.
		/// </summary>
		public SettingsSave()
		{
			masterVolume = 1;
			musicVolume = 1;
			soundVolume = 1;
			tapIndicator = true;
			language = string.Empty;
			autoSync = CloudSaveAutoSync.Undecided;
		}
	}

	[fsObject]
	public class PlayerSave
	{
		public int coins;
		public bool tutorialCompleted;
		public CharacterId selectedCharacter;
		public bool rateItSuppressed;
		public bool removeAdsPurchased;
		public bool freeCheckpointsPurchased;
		public bool removeAdsGiven;

		public PlayerSave()
		{
			selectedCharacter = CharacterId.Blob;
			coins = 0;
			tutorialCompleted = false;
			rateItSuppressed = false;
			removeAdsPurchased = false;
			freeCheckpointsPurchased = false;
			removeAdsGiven = false;
		}
	}

	[fsObject]
	public class VoiceMakerSave
	{
		public List<VoiceType> existsVoiceType;

		public VoiceMakerSave()
		{
			if (existsVoiceType == null)
			{
				existsVoiceType = new List<VoiceType>();
			}
		}
	}

	[fsObject]
	public class MusicSave
	{
		public MusicType type;

		public MusicSave(MusicType musicType)
		{
			type = musicType;
		}
	}

	[fsObject]
	public class SelectedMusicSave
	{
		public MusicType music;

		public SelectedMusicSave()
		{
			music = MusicType.Ingame001;
		}
	}

	[fsObject]
	public class StatsSave
	{
		public int totalPoints;
		public int totalCoins;
		public int totalJumps;
	}

	[fsObject]
	public class CharacterSave
	{
		public CharacterId character;

		public CharacterSave(CharacterId characterId)
		{
			character = characterId;
		}
	}

	[fsObject]
	public struct PositionForSave
	{
		[fsProperty("i")]
		public int index;
		[fsProperty("h")]
		public int height;

		/// <summary>
		/// Copies a Position into the serializable form; ToPosition converts it back.
		/// </summary>
		public PositionForSave(Position position) : this(position.index, position.height) {}

		public PositionForSave(int index, int height)
		{
			this.index = index;
			this.height = height;
		}

		public Position ToPosition()
		{
			return new Position(index, height);
		}
	}

	[fsObject]
	public class LevelProgressSave
	{
		/// <summary>
		/// One- and two-letter keys name these fields in the saved JSON.
		/// </summary>
		[fsProperty("f")]
		public bool finished;
		[fsProperty("p")]
		public int pointsCollected;
		[fsProperty("t")]
		public int tries;
		[fsProperty("c")]
		public HashSet<PositionForSave> pickedUpCoins;
		[fsProperty("d")]
		public PositionForSave lastDeathPosition;
		[fsProperty("r")]
		public Dictionary<int, Position> recordsPerLane;
		[fsProperty("ac")]
		public bool allCoinsCollected;

		/// <summary>
		/// A new record is unfinished, with zero points and zero tries.
		/// </summary>
		public LevelProgressSave() : this(false, 0, 0) {}
		public LevelProgressSave(bool finished, int pointsCollected, int tries)
		{
			this.finished = finished;
			this.pointsCollected = pointsCollected;
			this.tries = tries;
			this.allCoinsCollected = false;
			this.pickedUpCoins = new HashSet<PositionForSave>();
			this.recordsPerLane = new Dictionary<int, Position>();
			// Lanes 0, 1 and 2 each start with a (-1,-1) record, and the last death position uses
			// the same (-1,-1) pair.
			this.recordsPerLane.Add(0, new Position(-1,-1));
			this.recordsPerLane.Add(1, new Position(-1,-1));
			this.recordsPerLane.Add(2, new Position(-1, -1));
			this.lastDeathPosition = new PositionForSave(-1,-1);
		}
	}

	// Used as the key of the progress dictionary; as a struct it compares by pack and level
	// number, so a new LevelId(2,5) finds an entry stored under another LevelId(2,5).
	[fsObject]
	public struct LevelId
	{
		[fsProperty("p")]
		public int levelPack;
		[fsProperty("n")]
		public int levelNumber;

		public LevelId(int levelPack, int levelNumber)
		{
			this.levelPack = levelPack;
			this.levelNumber = levelNumber;
		}
	}

	[fsObject]
	public class DailyChallengeSave
	{
		public long lastLaunchTime;
		public LevelProgressSave progress;
		public int totalTries;
		public int percent;

		public int winStreak;
		public long lastWinTime;

		public DailyChallengeDifficulty difficulty;

		/// <summary>
		/// winStreak and lastWinTime are left at 0, and progress starts as an empty level record.
		/// </summary>
		public DailyChallengeSave()
		{
			totalTries = 0;
			lastLaunchTime = 0;
			percent = 0;
			difficulty = DailyChallengeDifficulty.Unselected;
			progress = new LevelProgressSave();
		}
	}

	[fsObject]
	public class TutorialProgressSave
	{
		[fsProperty("t")]
		public int tries;
		[fsProperty("f")]
		public bool finished;

		public TutorialProgressSave() : this(0, false) {}
		public TutorialProgressSave(int tries, bool finished)
		{
			this.tries = tries;
			this.finished = finished;
		}
	}

	public SettingsSave settings;
	public QualitySettingsData qualitySettings;
	public PlayerSave player;
	public VoiceMakerSave voiceMakerSettingsSave;
	public List<MusicSave> ownedMusicList;
	public SelectedMusicSave selectedMusic;
	public StatsSave stats;
	public List<CharacterSave> ownedCharacters;
	public List<int> purchasedPacks;
	public Dictionary<LevelId, LevelProgressSave> progress;
	public DailyChallengeSave dailyChallenge;
	public Dictionary<int, TutorialProgressSave> tutorialProgress;

	public SettingsSave Settings
	{
		get
		{
			if (settings == null)
			{
				settings = new SettingsSave();
			}
			return settings;
		}
	}

	public PlayerSave Player
	{
		get
		{
			if (player == null)
			{
				player = new PlayerSave();
			}
			return player;
		}
	}

	public VoiceMakerSave VoiceMakerSettingsSave
	{
		get
		{
			if (voiceMakerSettingsSave == null)
			{
				voiceMakerSettingsSave = new VoiceMakerSave();
			}

			// The list is checked here as well, so a section whose list is null is repaired on
			// access, not only a newly built one.
			if (voiceMakerSettingsSave.existsVoiceType == null)
			{
				voiceMakerSettingsSave.existsVoiceType = new List<VoiceType>();
			}
			return voiceMakerSettingsSave;
		}
	}
	public List<MusicSave> OwnedMusicList
	{
		get
		{
			if (ownedMusicList == null)
			{
				ownedMusicList = new List<MusicSave>();
			}
			return ownedMusicList;
		}
	}

	public SelectedMusicSave SelectedMusic
	{
		get
		{
			if (selectedMusic == null)
			{
				selectedMusic = new SelectedMusicSave();
			}
			return selectedMusic;
		}
	}

	public StatsSave Stats
	{
		get
		{
			if (stats == null)
			{
				stats = new StatsSave();
			}
			return stats;
		}
	}

	public List<CharacterSave> OwnedCharacters
	{
		get
		{
			if (ownedCharacters == null)
			{
				ownedCharacters = new List<CharacterSave>();
				// When the list is missing, Blob becomes the only owned character; an existing
				// empty list is returned unchanged.
				ownedCharacters.Add(new CharacterSave(CharacterId.Blob));
			}
			return ownedCharacters;
		}
	}

	public List<int> PurchasedPacks
	{
		get
		{
			if (purchasedPacks == null)
			{
				purchasedPacks = new List<int>();
			}
			return purchasedPacks;
		}
	}

	public Dictionary<LevelId, LevelProgressSave> Progress
	{
		get
		{
			if (progress == null)
			{
				progress = new Dictionary<LevelId, LevelProgressSave>();
			}
			return progress;
		}
	}

	public DailyChallengeSave DailyChallenge
	{
		get
		{
			if (dailyChallenge == null)
			{
				dailyChallenge = new DailyChallengeSave();
			}
			return dailyChallenge;
		}
	}

	public Dictionary<int, TutorialProgressSave> TutorialProgress
	{
		get
		{
			if (tutorialProgress == null)
			{
				tutorialProgress = new Dictionary<int, TutorialProgressSave>();
			}
			return tutorialProgress;
		}
	}

	// Returns the stored record for the pack and level, or creates, stores and returns a fresh
	// one; for example, a first query for pack 2, level 5 adds LevelId(2,5) with zero tries to
	// Progress.
	public LevelProgressSave GetProgressForLevel(int levelPackNumber, int levelNumber)
	{
		LevelProgressSave levelProgress = null;

		if (!Progress.TryGetValue(new LevelId(levelPackNumber, levelNumber), out levelProgress))
		{
			levelProgress = new LevelProgressSave();
			Progress.Add(new LevelId(levelPackNumber,levelNumber), levelProgress);
		}

		return levelProgress;
	}

	// Same lookup-or-insert as GetProgressForLevel, keyed by tutorial section.
	public TutorialProgressSave GetTutorialProgress(int tutorialSection)
	{
		TutorialProgressSave result = null;

		if (!TutorialProgress.TryGetValue(tutorialSection, out result))
		{
			result = new TutorialProgressSave();
			TutorialProgress.Add(tutorialSection, result);
		}

		return result;
	}

	// On a newly constructed object all of these fields are null, so player, progress, settings,
	// stats and the daily challenge are all created here; the other sections stay null until their
	// getters run.
	public static SaveData CreateEmpty()
	{
		var data = new SaveData();
		
		if (data.player == null)
		{
			data.player = new PlayerSave();
		}
		
		if (data.progress == null)
		{
			data.progress = new Dictionary<LevelId, LevelProgressSave>();
		}
		
		if (data.settings == null)
		{
			data.settings = new SettingsSave();
		}
		
		if (data.stats == null)
		{
			data.stats = new StatsSave();
		}
		
		if (data.dailyChallenge == null)
		{
			data.dailyChallenge = new DailyChallengeSave();
			data.dailyChallenge.progress = new LevelProgressSave();
		}
		
		data.settings.masterVolume = 1f;
		data.settings.musicVolume = 1f;
		data.settings.soundVolume = 1f;

		return data;
	}
}
