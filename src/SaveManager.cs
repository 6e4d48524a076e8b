/*
 * Reads and changes the player's SaveData that a SaveDatabase holds, through the scene's one
 * SaveManager reached by Instance. Init must run before any other member, since Data reads through
 * saveDatabase and pack unlocking reads configDatabase. Public setters change the loaded SaveData
 * in place and then write it. AddCoins and RegisterProgress change it without writing, so their
 * public callers do the Save. Stage and daily runs both go through RegisterProgress, which also
 * adds to the lifetime stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's save as every screen reads and changes it. Each change is written at once with
/// SaveDatabase.Save(). Coins are kept in coinpl's stored form (plain * 10000 + 4245).
/// </summary>
public class SaveManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake; before that, Instance falls back to a scene search, which gives null when no
	/// SaveManager exists.
	/// </summary>
	private static SaveManager instance = null;

	/// <summary>
	/// Holds the SaveData every member works on; it is null until Init, so any save access before
	/// Init throws a NullReferenceException.
	/// </summary>
	private SaveDatabase saveDatabase;
	/// <summary>
	/// Read only by IsLevelPackUnlocked, for each pack's star requirement.
	/// </summary>
	private ConfigDatabase configDatabase;

	public static SaveManager Instance
	{
		get
		{
			// ReferenceEquals skips Unity's overloaded ==, so a destroyed instance is still
			// returned instead of being searched for again.
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<SaveManager>();
			}

			return instance;
		}
	}

	private SaveData Data
	{
		get { return saveDatabase.SaveData; }
	}

	private void Awake()
	{
		// Overwrites any earlier instance, so the SaveManager that woke last is the one used.
		instance = this;
	}

	public void Init(SaveDatabase saveDatabase, ConfigDatabase configDatabase)
	{
		this.saveDatabase = saveDatabase;
		this.configDatabase = configDatabase;
	}

	private void Save()
	{
		// Every caller has read SaveData first, so the loaded save is what gets written.
		saveDatabase.Save();
	}

	#region coins

	public int GetTotalCollectedCoins()
	{
		return Data.Player.coins;
	}

	public void AddCoinsOutsideOfStage(int coins)
	{
		// Writes at once, unlike a run's coins, which RegisterProgress adds and its caller saves.
		AddCoins(coins);
		Save();
	}

	public void ReduceCoins(int coins)
	{
		AddCoins(-coins);
		Save();
	}

	private void AddCoins(int coins)
	{
		// Works on the plain value: it unlocks the stored coins, adds the amount (negative from
		// ReduceCoins) and locks the sum. For example, 70 plain coins and ReduceCoins(20) store
		// Lock(50).
		Data.Player.coins = coinpl.Lock(coinpl.Unlock(Data.Player.coins) + coins);
	}

	#endregion

	#region tutorial

	public bool IsTutorialCompleted()
	{
		return Data.Player.tutorialCompleted;
	}

	public void RegisterTutorialCompleted()
	{
		Data.Player.tutorialCompleted = true;
		Save();
	}

	public int GetCurrentTutorialSection(int firstTutorial, int lastTutorial)
	{
		// Returns the first unfinished section of the inclusive range. For example, with sections
		// 1 to 3, where 1 is finished and 2 is not, it returns 2.
		for (int section = firstTutorial; section <= lastTutorial; section++)
		{
			if (!Data.GetTutorialProgress(section).finished)
			{
				return section;
			}
		}

		// When every section is finished, or the range is empty because first is greater than
		// last, callers get firstTutorial again.
		return firstTutorial;
	}

	public void RegisterTutorialResult(int section, bool finished)
	{
		// Changes the progress object in place: tries counts every attempt, and finished stays
		// true once it is set.
		SaveData.TutorialProgressSave progress = Data.GetTutorialProgress(section);
		progress.tries++;
		if (finished)
		{
			progress.finished = true;
		}
		Save();
	}

	#endregion

	#region characters

	public CharacterId GetUsedCharacter()
	{
		return Data.Player.selectedCharacter;
	}

	public void SetUsedCharacter(CharacterId id)
	{
		Data.Player.selectedCharacter = id;
		Save();
	}

	public bool HasOwnedCharacter(CharacterId id)
	{
		foreach (SaveData.CharacterSave character in Data.OwnedCharacters)
		{
			if (character.character == id)
			{
				return true;
			}
		}

		return false;
	}

	public void AddOwnedCharacter(CharacterId id)
	{
		// Skipping a known id keeps OwnedCharacters free of duplicates, and nothing is written
		// when the character is already owned.
		if (!HasOwnedCharacter(id))
		{
			Data.OwnedCharacters.Add(new SaveData.CharacterSave(id));
			Save();
		}
	}

	public List<CharacterId> GetAllOwnedCharacters()
	{
		// Builds a new list on each call, so changing the result does not touch the save.
		List<CharacterId> result = new List<CharacterId>();
		foreach (SaveData.CharacterSave character in Data.OwnedCharacters)
		{
			result.Add(character.character);
		}

		return result;
	}

	#endregion

	#region levels

	public bool IsLevelPackUnlocked(int levelPack)
	{
		// An index at or past the number of packs is locked before purchases or stars are looked
		// at.
		if (levelPack >= Database.Instance.levelPacks.Length)
		{
			return false;
		}

		// A bought pack opens whatever the star count.
		if (Data.PurchasedPacks.Contains(levelPack))
		{
			return true;
		}

		// Otherwise stars decide: with a requirement of 30, 29 stars keep the pack locked and 30
		// open it.
		return GetTotalCollectedStars() >= configDatabase.progressConfig.levelpackRequirements[levelPack];
	}

	public void PurchaseLevelPack(int levelPack)
	{
		// Buying twice records the pack only once, and the save is written either way.
		if (!Data.PurchasedPacks.Contains(levelPack))
		{
			Data.PurchasedPacks.Add(levelPack);
		}
		Save();
	}

	public bool IsLevelUnlocked(int levelPack, int levelNumber)
	{
		if (!IsLevelPackUnlocked(levelPack))
		{
			return false;
		}

		// Level 0 of an unlocked pack is always open; level n needs level n-1 finished, so level 3
		// opens once level 2 is finished.
		return levelNumber == 0 || Data.GetProgressForLevel(levelPack, levelNumber - 1).finished;
	}

	public SaveData.LevelProgressSave GetLevelProgress(int levelPack, int levelNumber)
	{
		return Data.GetProgressForLevel(levelPack, levelNumber);
	}

	public bool IsCoinCollected(int levelPack, int levelNumber, Position position)
	{
		// Looks the cell up in its saved form, the same wrapper that RegisterProgress stores.
		return Data.GetProgressForLevel(levelPack, levelNumber).pickedUpCoins.Contains(new SaveData.PositionForSave(position));
	}

	public int GetTotalCollectedStars()
	{
		return SaveHelper.GetTotalCollectedStars(Data);
	}

	/// <summary>
	/// Keeps a stage run: one more try, finished once it is finished, the best points, the picked
	/// up coins remembered and the run's coins added to the player's coins.
	/// </summary>
	public void RegisterLevelResult(int levelPack, int levelNumber, bool finished, int points, List<Position> pickedUpCoins, int coins)
	{
		// The progress is fetched once and changed in place before the single Save.
		SaveData.LevelProgressSave progress = Data.GetProgressForLevel(levelPack, levelNumber);
		RegisterProgress(progress, finished, points, pickedUpCoins, coins);
		Save();
	}

	private void RegisterProgress(SaveData.LevelProgressSave progress, bool finished, int points, List<Position> pickedUpCoins, int coins)
	{
		// Every run counts as a try, finished or not, and this method never sets finished back to
		// false.
		progress.tries++;
		if (finished)
		{
			progress.finished = true;
		}
		// Keeps the best score: runs of 120 and then 80 leave 120, yet both are added to
		// totalPoints below.
		if (points > progress.pointsCollected)
		{
			progress.pointsCollected = points;
		}
		foreach (Position position in pickedUpCoins)
		{
			progress.pickedUpCoins.Add(new SaveData.PositionForSave(position));
		}

		// Adds the run's coins to the player's coins without writing.
		AddCoins(coins);
		Data.Stats.totalPoints += points;
		Data.Stats.totalCoins += coins;
	}

	#endregion

	#region daily challenge

	public SaveData.LevelProgressSave GetDailyChallengeProgress()
	{
		return Data.DailyChallenge.progress;
	}

	public bool IsDailyCoinCollected(Position position)
	{
		return Data.DailyChallenge.progress.pickedUpCoins.Contains(new SaveData.PositionForSave(position));
	}

	public int GetDailyChallengePercentage()
	{
		return SaveHelper.GetDailyChallengePercent(Data);
	}

	public SaveData.DailyChallengeSave GetDailyChallenge()
	{
		return Data.DailyChallenge;
	}

	/// <summary>
	/// A new day: the day's progress, percent and difficulty start afresh (difficulty None); the
	/// total tries stay, and the win streak stays only when the last day played was won.
	/// </summary>
	public void StartNewDailyChallenge(long launchTime)
	{
		SaveData.DailyChallengeSave daily = Data.DailyChallenge;
		// lastWinTime equals lastLaunchTime only after the day then running was won, because
		// RegisterDailyResult sets it so. For example, last launch 200 and last win 100 means that
		// day was lost, and the streak drops to 0.
		if (daily.lastWinTime != daily.lastLaunchTime)
		{
			daily.winStreak = 0;
		}
		daily.lastLaunchTime = launchTime;
		// A fresh progress object drops the old day's tries, finished flag and picked up coins,
		// while totalTries is kept.
		daily.progress = new SaveData.LevelProgressSave();
		daily.percent = 0;
		daily.difficulty = DailyChallengeDifficulty.None;
		Save();
	}

	public DailyChallengeDifficulty GetDailyChallengeDifficulty()
	{
		return Data.DailyChallenge.difficulty;
	}

	public void SetDailyChallengeDifficulty(DailyChallengeDifficulty difficulty)
	{
		Data.DailyChallenge.difficulty = difficulty;
		Save();
	}

	/// <summary>
	/// Keeps a daily run: tries and total tries, the best percent, the picked up coins, the coins
	/// added, and on the day's first finish one more win in the streak.
	/// </summary>
	public void RegisterDailyResult(int percent, bool finished, List<Position> pickedUpCoins, int coins)
	{
		SaveData.DailyChallengeSave daily = Data.DailyChallenge;
		// Points are passed as 0, so daily runs add nothing to totalPoints.
		RegisterProgress(daily.progress, finished, 0, pickedUpCoins, coins);
		daily.totalTries++;
		if (percent > daily.percent)
		{
			daily.percent = percent;
		}
		// Counts at most one win per day: after the first finish, lastWinTime equals
		// lastLaunchTime, so later finishes that day fail the check. The winStreak == 0 case still
		// counts a finish when the times already match. For example, with launch 200 and last win
		// 100, a finish raises the streak and sets last win to 200.
		if (finished && (daily.winStreak == 0 || daily.lastWinTime < daily.lastLaunchTime))
		{
			daily.winStreak++;
			daily.lastWinTime = daily.lastLaunchTime;
		}
		Save();
	}

	#endregion

	#region settings

	public bool TapIndicator
	{
		// Only read here; no member of this class changes it.
		get { return Data.Settings.tapIndicator; }
	}

	public CloudSaveAutoSync AutoSync
	{
		get { return Data.Settings.autoSync; }
		set
		{
			Data.Settings.autoSync = value;
			Save();
		}
	}

	public void Synchronize(Action<bool> syncResult)
	{
		// Hands the callback to SaveDatabase, and the result arrives through it, not through Save.
		saveDatabase.Synchronize(syncResult);
	}

	public string GetLanguageCode(string systemLanguage)
	{
		// A null or empty stored language means the system language passed in is used.
		if (string.IsNullOrEmpty(Data.Settings.language))
		{
			return systemLanguage;
		}

		return Data.Settings.language;
	}

	public void ChangeLanguage(string languageCode)
	{
		Data.Settings.language = languageCode;
		Save();
	}

	public QualitySettingsData GetQualitySettings()
	{
		return Data.qualitySettings;
	}

	public void SetQualitySettings(QualitySettingsData settings)
	{
		Data.qualitySettings = settings;
		Save();
	}

	public MusicType GetSelectedMusic()
	{
		return Data.SelectedMusic.music;
	}

	public void SetSelectedMusic(MusicType music)
	{
		Data.SelectedMusic.music = music;
		Save();
	}

	#endregion

	#region purchases

	public bool IsRemoveAdsPurchased()
	{
		return Data.Player.removeAdsPurchased;
	}

	public void SetRemoveAdsPurchased(bool purchased)
	{
		Data.Player.removeAdsPurchased = purchased;
		Save();
	}

	public bool IsBonusRemoveAdsGiven()
	{
		return Data.Player.removeAdsGiven;
	}

	public void SetBonusRemoveAdsGiven(bool given)
	{
		Data.Player.removeAdsGiven = given;
		Save();
	}

	public bool IsFreeCheckpointsGranted()
	{
		return Data.Player.freeCheckpointsPurchased;
	}

	public void SetFreeCheckpoints(bool granted)
	{
		Data.Player.freeCheckpointsPurchased = granted;
		Save();
	}

	public bool IsRateItSuppressed()
	{
		// There is no setter here; this class only reads the flag.
		return Data.Player.rateItSuppressed;
	}

	#endregion
}
