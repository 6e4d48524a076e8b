/// <summary>
/// Computes counts over a SaveData and combines them into one freshness score that SaveDatabase
/// uses to choose between local, cloud and migrated copies. The per-level counts walk every level
/// of every pack in Database.Instance and read progress through GetProgressForLevel, so only levels
/// currently listed there are counted; star thresholds come from ConfigDatabase.Instance. Each
/// getter logs its result.
/// </summary>
public class SaveHelper
{
  /// <summary>
  /// Weighted sum, so one finished level (20000) outweighs 181 tries (19910). Example: 3 finished
  /// levels, 1 song, 2 characters, 5 stars and 40 tries give 60000 + 8000 + 14000 + 22500 + 4400 =
  /// 108900. The sum is an int, and about 107,374 finished levels alone would pass int.MaxValue.
  /// </summary>
  public static int GetSaveFreshness(SaveData save)
  {
    return SaveHelper.GetFinishedLevelsCount(save) * 20000 + SaveHelper.GetPurchasedSongsCount(save) * 8000 + SaveHelper.GetCollectedCharactersCount(save) * 7000 + SaveHelper.GetTotalCollectedStars(save) * 4500 + SaveHelper.GetTotalTriesCount(save) * 110;
  }

  public static int GetTotalCollectedStars(SaveData save)
  {
    int totalCollectedStars = 0;
    for (int levelPack = 0; levelPack < Database.Instance.levelPacks.Length; ++levelPack)
    {
      for (int levelNumber = 0; levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length; ++levelNumber)
        totalCollectedStars += SaveHelper.GetCollectedStarsForLevel(save, levelPack, levelNumber);
    }
    Logger.Log("GetTotalCollectedStars: " + totalCollectedStars);
    return totalCollectedStars;
  }

  /// <summary>
  /// Each threshold is checked on its own, giving 0 to 3 stars; with thresholds of 100, 200 and
  /// 300, 250 points earn 2 stars.
  /// </summary>
  private static int GetCollectedStarsForLevel(SaveData saveData, int levelPack, int levelNumber)
  {
    int pointsCollected = saveData.GetProgressForLevel(levelPack, levelNumber).pointsCollected;
    int starsForLevel = 0;
    if (pointsCollected >= ConfigDatabase.Instance.pointsConfig.easyPoints)
      ++starsForLevel;
    if (pointsCollected >= ConfigDatabase.Instance.pointsConfig.mediumPoints)
      ++starsForLevel;
    if (pointsCollected >= ConfigDatabase.Instance.pointsConfig.hardPoints)
      ++starsForLevel;
    return starsForLevel;
  }

  public static int GetCollectedCharactersCount(SaveData saveData)
  {
    int collectedCharactersCount = saveData.OwnedCharacters.Count;
    Logger.Log("GetCollectedCharactersCount: " + collectedCharactersCount);
    return collectedCharactersCount;
  }

  public static int GetTotalTriesCount(SaveData saveData)
  {
    int totalTriesCount = 0;
    for (int levelPack = 0; levelPack < Database.Instance.levelPacks.Length; ++levelPack)
    {
      for (int levelNumber = 0; levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length; ++levelNumber)
        totalTriesCount += saveData.GetProgressForLevel(levelPack, levelNumber).tries;
    }
    // Daily challenge tries are added on top of the per-level tries.
    int totalTries = totalTriesCount + saveData.DailyChallenge.totalTries;
    Logger.Log("GetTotalTriesCount: " + totalTries);
    return totalTries;
  }

  public static int GetFinishedLevelsCount(SaveData saveData)
  {
    int finishedLevelsCount = 0;
    for (int levelPack = 0; levelPack < Database.Instance.levelPacks.Length; ++levelPack)
    {
      for (int levelNumber = 0; levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length; ++levelNumber)
      {
        if (saveData.GetProgressForLevel(levelPack, levelNumber).finished)
          ++finishedLevelsCount;
      }
    }
    Logger.Log("GetFinishedLevelsCount: " + finishedLevelsCount);
    return finishedLevelsCount;
  }

  /// <summary>
  /// Neither this nor GetCollectedCoins feeds into GetSaveFreshness.
  /// </summary>
  public static int GetDailyChallengePercent(SaveData saveData)
  {
    int dailyChallengePercent = saveData.DailyChallenge.percent;
    Logger.Log("GetDailyChallengePercent: " + dailyChallengePercent);
    return dailyChallengePercent;
  }

  public static int GetCollectedCoins(SaveData saveData)
  {
    int collectedCoins = saveData.Player.coins;
    Logger.Log("GetCollectedCoins: " + collectedCoins);
    return collectedCoins;
  }

  public static int GetPurchasedSongsCount(SaveData saveData)
  {
    int purchasedSongsCount = saveData.OwnedMusicList.Count;
    Logger.Log("GetPurchasedSongsCount: " + purchasedSongsCount);
    return purchasedSongsCount;
  }
}
