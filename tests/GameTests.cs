using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// Issues 9 and 10: a stage, the tutorial and the daily challenge played through GameController in
// scene 4, as the menu loads it.
public class GameTests
{
	public GameTests()
	{
		Player.Reset();
		Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Player.PersistentDataPath);
		Scenes.RegisterAll();
		Server_Miririo.isOnlineTime = true;
	}

	static GameController Load(string key, object value)
	{
		Hashtable data = new Hashtable();
		if (key != null)
		{
			data[key] = value;
		}
		SceneLoader.LoadLevel(4, data);
		return WaitForBall();
	}

	static GameController WaitForBall()
	{
		Assert.True(Player.RunUntil(() => GameController.Instance != null && GameController.Instance.state == GameState.BallAppeared, 10));
		Player.Run(0.2f);
		return GameController.Instance;
	}

	static void Tap()
	{
		Player.Tap(new Vector2(360, 640));
		Player.Step();
	}

	// Taps on every beat (the first tap starts the run) until the run ends or stop says so.
	static void PlayOnBeat(GameController game, Func<bool> stop = null)
	{
		Tap();
		while (game.state == GameState.Playing && (stop == null || !stop()))
		{
			float next = game.beatController.LastBeatTime + game.beatController.BeatInterval;
			Player.RunUntil(() => Time.time >= next - 0.04f, 2);
			Tap();
		}
	}

	static void PlayWithoutTaps(GameController game)
	{
		Tap();
		Assert.True(Player.RunUntil(() => game.state != GameState.Playing, 30));
	}

	static GameController PlayStage()
	{
		return Load(GameController.StageData, new StageData("pack1_stage1", 0, 0));
	}

	[Fact]
	public void ARunWithTapsOnTheBeatFinishesAndKeepsTheResult()
	{
		GameController game = PlayStage();
		Assert.Equal("Try 1", UnityEngine.Object.FindObjectOfType<StageInfo>().triesText.text);

		PlayOnBeat(game);

		Assert.Equal(GameState.FinishedSuccess, game.state);
		PlayStats stats = game.PlayStats;
		Assert.True(stats.NumberOfPointsCollected > 0 && stats.NumberOfCoinsCollected > 0);
		Assert.Equal(1f, stats.progress);
		SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, 0);
		Assert.True(progress.finished);
		Assert.Equal(1, progress.tries);
		Assert.Equal(stats.NumberOfPointsCollected, progress.pointsCollected);
		Assert.Equal(stats.NumberOfCoinsCollected, coinpl.SwtichToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()));
		Assert.Equal(coinpl.traslate(SaveManager.Instance.GetTotalCollectedCoins()), UnityEngine.Object.FindObjectOfType<IngameGui>().coinsText.text);
		Assert.True(SaveManager.Instance.IsCoinCollected(0, 0, stats.coinsCollected.First.Value));
		Assert.True(SaveManager.Instance.IsLevelUnlcokked(0, 1));
	}

	[Fact]
	public void ARunWithoutTapsFallsAndCountsATry()
	{
		GameController game = PlayStage();

		PlayWithoutTaps(game);

		Assert.Equal(GameState.FinishedFailed, game.state);
		Assert.True(game.PlayStats.progress < 1f);
		SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, 0);
		Assert.False(progress.finished);
		Assert.Equal(1, progress.tries);
		// Only a finished run's points are kept.
		Assert.True(game.PlayStats.NumberOfPointsCollected > 0);
		Assert.Equal(0, progress.pointsCollected);

		// The next run shows its try.
		game.RestartGame(false);
		game = WaitForBall();
		Assert.Equal("Try 2", UnityEngine.Object.FindObjectOfType<StageInfo>().triesText.text);
	}

	[Fact]
	public void ARestartFromTheCheckpointStartsThereWithItsStats()
	{
		GameController game = PlayStage();
		PlayOnBeat(game, () => game.playStatsController.IsCheckpointAvaible());
		PlayStats checkpoint = game.playStatsController.lastCheckpoint;
		Assert.Equal(new Position(12, 4), checkpoint.lastCheckpointPosition.Value);
		Assert.True(Player.RunUntil(() => game.state == GameState.FinishedFailed, 10));

		game.RestartGame(true);
		game = WaitForBall();

		Assert.True(game.IsRestarted);
		Assert.Equal(new Position(12, 4), game.ballController.ball.GetPosition());
		Assert.Equal(checkpoint.NumberOfPointsCollected, game.PlayStats.NumberOfPointsCollected);
		Assert.Equal(checkpoint.NumberOfCoinsCollected, game.PlayStats.NumberOfCoinsCollected);
		Assert.Equal(checkpoint.progress, game.PlayStats.progress);

		PlayOnBeat(game);
		Assert.Equal(GameState.FinishedSuccess, game.state);
		Assert.Equal(2, SaveManager.Instance.GetLevelProgress(0, 0).tries);
	}

	[Fact]
	public void NextLevelAfterTheLastTutorialSectionOpensTheLevelSelect()
	{
		TutorialData tutorial = new TutorialData();
		tutorial.sectionNumber = 3;
		tutorial.levelResource = "tutorial3";
		GameController game = Load(GameController.TutorialData, tutorial);
		Assert.Equal(177f, tutorial.bpm);

		PlayOnBeat(game);
		Assert.Equal(GameState.FinishedSuccess, game.state);
		Assert.True(SaveManager.Instance.IsTutorialCompleted());

		game.NextLevel();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2 && UnityEngine.Object.FindObjectOfType<LevelSelectGui>() != null, 5));
	}

	static LevelData BuildDaily()
	{
		return DailyChallengeBuilder.Instance.Build(DailyEventController.Instance.GetDailyChallengeDataForToday());
	}

	static string Tops(LevelData level)
	{
		string tops = string.Empty;
		for (int index = 0; index < level.tiles.GetLength(0); index++)
		{
			tops += level.GetTopHeight(index) + ",";
		}
		return tops;
	}

	[Fact]
	public void TheSameDayBuildsTheSameLevelAndTheNextDayAnother()
	{
		Load(null, null);
		DailyEventController.Instance.GetDailyChallengeDataForToday();
		SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Medium);

		LevelData today = BuildDaily();
		Assert.Equal(Tops(today), Tops(BuildDaily()));
		for (int index = 0; index < today.tiles.GetLength(0); index++)
		{
			Assert.Equal(LaneType.Medium, LaneCalculator.GetDifficultyForHeight(today.GetTopHeight(index), ConfigDatabase.Instance.levelConfig));
		}

		SaveManager.Instance.StartNewDailyChallenge(DateTime.Now.Date.AddDays(1).Ticks);
		Assert.NotEqual(Tops(today), Tops(DailyChallengeBuilder.Instance.Build(new DailyChallengeData { difficulty = DailyChallengeDifficulty.Medium })));
	}

	static MainMenuGui OpenMainMenu()
	{
		SceneLoader.LoadLevel(2, new Hashtable());
		Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuGui>() != null, 5));
		Player.Run(1f);
		SaveManager.Instance.RegisterTutorialCompleted();
		return UnityEngine.Object.FindObjectOfType<MainMenuGui>();
	}

	[Fact]
	public void AChosenDifficultyIsKeptForTheDayAndANewDayAsksAgain()
	{
		MainMenuGui menu = OpenMainMenu();
		menu.ButtonDailyChallengePressed();
		Assert.True(menu.difficultySelectGui.gameObject.activeInHierarchy);

		menu.difficultySelectGui.ButtonHardPressed();
		GameController game = WaitForBall();
		Assert.Equal(DailyChallengeDifficulty.Hard, game.dailyChallengeData.difficulty);

		menu = OpenMainMenu();
		menu.ButtonDailyChallengePressed();
		Assert.False(menu.difficultySelectGui.gameObject.activeInHierarchy);
		game = WaitForBall();
		Assert.Equal(DailyChallengeDifficulty.Hard, game.dailyChallengeData.difficulty);

		menu = OpenMainMenu();
		SaveManager.Instance.GetDailyChallenge().lastLaunchTime = DateTime.Now.Date.AddDays(-1).Ticks;
		menu.ButtonDailyChallengePressed();
		Assert.True(menu.difficultySelectGui.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ADailyRunsPercentShowsOnTheMainMenu()
	{
		OpenMainMenu().ButtonDailyChallengePressed();
		UnityEngine.Object.FindObjectOfType<DifficutlySelectGui>().ButtonEasyPressed();
		GameController game = WaitForBall();

		PlayOnBeat(game, () => game.PlayStats.progress >= 0.1f);
		Assert.True(Player.RunUntil(() => game.state != GameState.Playing, 30));
		int percent = Mathf.RoundToInt(game.PlayStats.progress * 100f);
		Assert.True(percent >= 10);
		Assert.Equal(1, SaveManager.Instance.GetDailyChallengeProgress().tries);

		game.ReturnToMainMenu();
		Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuGui>() != null, 5));
		Player.Run(1f);
		Assert.Equal(percent + "%", UnityEngine.Object.FindObjectOfType<MainMenuGui>().dailyPercentText.text);
	}
}
