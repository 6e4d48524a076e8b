/*
 * Tests reach scene 4 through SceneLoader with a Hashtable whose key, such as
 * GameController.StageData, tells the game what to play, then poll until the ball has appeared.
 * Play acts as a player: it taps once to start, reads the beat clock and taps near each later beat
 * until the run ends or a stop condition holds, so only its offset decides how well the run goes.
 * Results are checked on GameController's state and PlayStats, on SaveManager's stored progress
 * and on panel texts. The constructor marks the server time as online, which the daily challenge
 * button needs; the last test clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// A stage (its music picker, ball and results), the tutorial and the
// daily challenge played through GameController in scene 4 as the menu loads it, and the menu
// they return to.
public class GameTests
{
	public GameTests()
	{
		TestGame.NewStart();
		Server_Miririo.isOnlineTime = true;
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// With a null key the Hashtable stays empty and scene 4 loads with no stage data; the daily
	/// test uses this only to get its controllers.
	/// </summary>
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
		// Gives the ball up to ten seconds to appear, then runs 0.2 s more before the test acts.
		Assert.True(Player.RunUntil(() => GameController.Instance != null && GameController.Instance.state == GameState.BallAppeared, 10));
		Player.Run(0.2f);
		return GameController.Instance;
	}

	static GameController PlayStage(int pack, int level)
	{
		// Pack and level are zero-based while the resource name counts from 1: PlayStage(0, 4)
		// plays "pack1_stage5".
		return Load(GameController.StageData, new StageData("pack" + (pack + 1) + "_stage" + (level + 1), pack, level));
	}

	static void Tap()
	{
		Player.Tap(new Vector2(360, 640));
		// One frame passes so the tap is handled before the caller checks the state.
		Player.Step();
	}

	// The first tap starts the run; then a tap at each beat, `offset` seconds from it, until the run
	// ends or stop says so.
	static void Play(GameController game, float offset = -0.04f, Func<bool> stop = null)
	{
		Tap();
		// Beat n is aimed at start + n × BeatInterval + offset. Worked: with start 10 s, a 0.5 s
		// interval and the default offset, the first tap after the start comes at 10.46 s, 40 ms
		// early.
		float start = game.beatController.LastBeatTime;
		for (int beat = 1; game.state == GameState.Playing && (stop == null || !stop()); beat++)
		{
			float at = start + beat * game.beatController.BeatInterval + offset;
			// Waits at most two seconds of game time per beat and stops waiting once the run has
			// ended.
			Player.RunUntil(() => Time.time >= at || game.state != GameState.Playing, 2);
			Tap();
		}
	}

	static MainMenuGui OpenMainMenu(bool tutorialCompleted = true)
	{
		SceneLoader.LoadLevel(2, new Hashtable());
		Assert.True(Player.RunUntil(() => Find<MainMenuGui>() != null, 5));
		Player.Run(1f);
		// Registered after the menu has opened; with false, the play button leads into the
		// tutorial instead.
		if (tutorialCompleted)
		{
			SaveManager.Instance.RegisterTutorialCompleted();
		}
		return Find<MainMenuGui>();
	}

	[Fact]
	public void AStageFromTheLevelSelectPlayedOnTheBeatFinishesAndKeepsTheResult()
	{
		// Level select data with an empty name at pack 0, level 0 opens the menu on the level
		// select, where the button labelled 1 starts the first stage.
		SceneLoader.LoadLevel(2, new Hashtable { { LevelSelectGui.LevelToSelectData, new StageData(string.Empty, 0, 0) } });
		Assert.True(Player.RunUntil(() => Find<LevelButton>() != null, 5));
		Array.Find(UnityEngine.Object.FindObjectsOfType<LevelButton>(), b => b.levelNumberText.text == "1").OnClick();
		GameController game = WaitForBall();
		Assert.True(game.ballController.ball.graphics.activeSelf);
		Assert.Equal("Stage 1", Find<StageInfo>().titleText.text);
		Assert.Equal("Try 1", Find<StageInfo>().triesText.text);

		Play(game);

		Assert.Equal(GameState.FinishedSuccess, game.state);
		PlayStats stats = game.PlayStats;
		Assert.True(stats.NumberOfPointsCollected > 0 && stats.NumberOfCoinsCollected > 0);
		Assert.Equal(stats.NumberOfPointsCollected + "/10", Find<ProgressBar>().pointsText.text);
		SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, 0);
		Assert.True(progress.finished);
		Assert.Equal(1, progress.tries);
		Assert.Equal(stats.NumberOfPointsCollected, progress.pointsCollected);
		int coins = SaveManager.Instance.GetTotalCollectedCoins();
		// The saved total is read as a count through coinpl.SwitchToReallyNumber and is shown on
		// screen as coinpl.translate of it.
		Assert.Equal(stats.NumberOfCoinsCollected, coinpl.SwitchToReallyNumber(coins));
		Assert.Equal(coinpl.translate(coins), Find<IngameGui>().coinsText.text);

		// The coins picked up are not there again.
		game.RestartGame(false);
		game = WaitForBall();
		Play(game);
		Assert.Equal(0, game.PlayStats.NumberOfCoinsCollected);
		Assert.Equal(coins, SaveManager.Instance.GetTotalCollectedCoins());

		game.NextLevel();
		game = WaitForBall();
		Assert.Equal("Stage 2", Find<StageInfo>().titleText.text);
	}

	[Fact]
	public void ARunWithTapsOffTheBeatFallsAtTheFirstStepAndCountsATry()
	{
		GameController game = PlayStage(0, 0);

		// Tapping half a beat early puts each tap midway between beats, so the run fails; progress
		// is compared exactly with the float 3f / 23f.
		Play(game, -game.beatController.BeatInterval / 2f);

		Assert.Equal(GameState.FinishedFailed, game.state);
		Assert.Equal(3f / 23f, game.PlayStats.progress);
		SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, 0);
		Assert.False(progress.finished);
		Assert.Equal(1, progress.tries);
		// Only a finished run's points are kept.
		Assert.True(game.PlayStats.NumberOfPointsCollected > 0);
		Assert.Equal(0, progress.pointsCollected);

		game.RestartGame(false);
		game = WaitForBall();
		Assert.Equal("Try 2", Find<StageInfo>().triesText.text);
	}

	[Fact]
	public void ARestartFromTheCheckpointStartsThereWithItsStats()
	{
		GameController game = PlayStage(0, 0);
		// Tapping stops once a checkpoint is available, so the ball falls within ten seconds and
		// the run fails with the checkpoint kept at (12, 4).
		Play(game, -0.04f, () => game.playStatsController.IsCheckpointAvailable());
		PlayStats checkpoint = game.playStatsController.lastCheckpoint;
		Assert.Equal(new Position(12, 4), checkpoint.lastCheckpointPosition.Value);
		Assert.Equal(12f / 23f, checkpoint.progress);
		Assert.True(Player.RunUntil(() => game.state == GameState.FinishedFailed, 10));

		// Passing true restarts at the checkpoint; the run finished from there counts as the
		// second try.
		game.RestartGame(true);
		game = WaitForBall();

		Assert.Equal(new Position(12, 4), game.ballController.ball.GetPosition());
		Assert.Equal(checkpoint.NumberOfPointsCollected, game.PlayStats.NumberOfPointsCollected);
		Assert.Equal(checkpoint.NumberOfCoinsCollected, game.PlayStats.NumberOfCoinsCollected);
		Assert.Equal(checkpoint.progress, game.PlayStats.progress);

		Play(game);
		Assert.Equal(GameState.FinishedSuccess, game.state);
		Assert.Equal(2, SaveManager.Instance.GetLevelProgress(0, 0).tries);
	}

	[Fact]
	public void NextLevelAfterAPacksLastStageOpensTheNextPackOnceUnlockedAndTheMenuShowsThatPack()
	{
		GameController game = PlayStage(0, 4);
		// From the pack's last stage with pack 2 still locked, NextLevel leaves this game in
		// place.
		game.NextLevel();
		Player.Run(1f);
		Assert.True(game != null);

		for (int level = 0; level < 2; level++)
		{
			// Finishing the first two stages of pack 1 is enough here for NextLevel to open pack
			// 2.
			SaveManager.Instance.RegisterLevelResult(0, level, true, 10, new List<Position>(), 0);
		}
		game.NextLevel();
		game = WaitForBall();
		Assert.Equal("pack2_stage1", game.stageData.levelResource);

		game.ReturnToMainMenu();
		Assert.True(Player.RunUntil(() => Find<LevelSelectGui>() != null, 5));
		// Going back to the menu from pack 2 opens the level select on that pack.
		Assert.Equal("Stage pack 2", Find<LevelSelectGui>().levelPackNameText.text);
	}

	[Fact]
	public void TheMusicButtonOpensThePickerAndAfterAChoiceTheNextTapStartsTheRunWithThatMusic()
	{
		GameController game = PlayStage(0, 0);
		Find<IngameGui>().ButtonMusicSelectPressed();
		MusicSelectGui picker = Find<MusicSelectGui>();
		Assert.NotNull(picker);
		Tap();
		// A tap while the picker is open leaves the ball waiting.
		Assert.Equal(GameState.BallAppeared, game.state);

		// Choosing closes the picker and saves the choice; the next tap, a second later, starts
		// the run with that music.
		picker.SelectMusic(MusicType.Ingame003);
		Assert.Null(Find<MusicSelectGui>());
		Assert.Equal(MusicType.Ingame003, SaveManager.Instance.GetSelectedMusic());

		Player.Run(1f);
		Tap();
		Assert.Equal(GameState.Playing, game.state);
		Assert.True(Player.RunUntil(() => Player.Log.Exists(line => line.Contains("play(Music/ingame003_")), 5));
	}

	[Fact]
	public void TheBallShowsTheUsedCharacter()
	{
		GameController game = PlayStage(0, 0);
		Assert.Equal("Blob", game.ballController.ball.spriteAnimation.ballImage.sprite.name);

		SaveManager.Instance.AddOwnedCharacter(CharacterId.Cat);
		SaveManager.Instance.SetUsedCharacter(CharacterId.Cat);
		game.RestartGame(false);
		game = WaitForBall();
		Assert.Equal("Cat", game.ballController.ball.spriteAnimation.ballImage.sprite.name);
	}

	[Fact]
	public void ARunsEndOpensTheResultsPopupWhoseRestartStartsANewTry()
	{
		GameController game = PlayStage(0, 0);
		Assert.Null(Find<ResultsGui>());
		// Tapping stops at the first progress, so the ball falls; the results popup opens only
		// once the state is FinishedFailed.
		Play(game, -0.04f, () => game.PlayStats.progress > 0f);
		Assert.Null(Find<ResultsGui>());

		Assert.True(Player.RunUntil(() => game.state == GameState.FinishedFailed, 10));
		ResultsGui results = Find<ResultsGui>();
		Assert.True(ResultsGui.isresultgui);
		Array.Find(results.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == "Restart Button").onClick.Invoke();
		game = WaitForBall();
		Assert.Equal("Try 2", Find<StageInfo>().triesText.text);
		Assert.Null(Find<ResultsGui>());
	}

	[Fact]
	public void PlayOpensTheCurrentTutorialSectionAtItsTempoAndTheLastOneOpensTheLevelSelect()
	{
		// Sections 1 and 2 start from the menu's play button and section 3 from NextLevel. Only
		// finishing section 3 marks the tutorial completed, and NextLevel after it goes to the
		// level select.
		OpenMainMenu(false).ButtonPlayPressed();
		GameController game = WaitForBall();
		Assert.Equal(1, game.tutorialData.sectionNumber);
		Assert.Equal(100f, game.tutorialData.bpm);
		Play(game);
		Assert.Equal(GameState.FinishedSuccess, game.state);

		OpenMainMenu(false).ButtonPlayPressed();
		game = WaitForBall();
		Assert.Equal(2, game.tutorialData.sectionNumber);
		Assert.Equal(140f, game.tutorialData.bpm);
		Play(game);

		game.NextLevel();
		game = WaitForBall();
		Assert.Equal(3, game.tutorialData.sectionNumber);
		Assert.Equal(177f, game.tutorialData.bpm);
		Assert.False(SaveManager.Instance.IsTutorialCompleted());
		Play(game);
		Assert.True(SaveManager.Instance.IsTutorialCompleted());

		game.NextLevel();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2 && Find<LevelSelectGui>() != null, 5));
	}

	static LevelData BuildDaily()
	{
		return DailyChallengeBuilder.Instance.Build(DailyEventController.Instance.GetDailyChallengeDataForToday());
	}

	/// <summary>
	/// Joins the top heights of all columns with a comma after each, such as "0,1,1,", so that two
	/// builds can be compared.
	/// </summary>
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
			// Every column's top must lie in the Medium lane for the level config.
			Assert.Equal(LaneType.Medium, LaneCalculator.GetDifficultyForHeight(today.GetTopHeight(index), ConfigDatabase.Instance.levelConfig));
		}

		// A daily challenge started for tomorrow builds different tops for the same Medium
		// difficulty.
		SaveManager.Instance.StartNewDailyChallenge(DateTime.Now.Date.AddDays(1).Ticks);
		Assert.NotEqual(Tops(today), Tops(DailyChallengeBuilder.Instance.Build(new DailyChallengeData { difficulty = DailyChallengeDifficulty.Medium })));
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
		// The chosen difficulty is kept, so the second press starts the run without asking.
		Assert.False(menu.difficultySelectGui.gameObject.activeInHierarchy);
		game = WaitForBall();
		Assert.Equal(DailyChallengeDifficulty.Hard, game.dailyChallengeData.difficulty);

		menu = OpenMainMenu();
		// Setting the last launch to yesterday makes the menu treat today as a new day.
		SaveManager.Instance.GetDailyChallenge().lastLaunchTime = DateTime.Now.Date.AddDays(-1).Ticks;
		menu.ButtonDailyChallengePressed();
		Assert.True(menu.difficultySelectGui.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ADailyRunsPercentShowsOnTheMainMenu()
	{
		OpenMainMenu().ButtonDailyChallengePressed();
		Find<DifficutlySelectGui>().ButtonEasyPressed();
		GameController game = WaitForBall();

		Play(game, -0.04f, () => game.PlayStats.progress >= 0.1f);
		Assert.True(Player.RunUntil(() => game.state != GameState.Playing, 30));
		// Worked: a progress of 0.126 rounds to 13 and is shown on the menu as "13%".
		int percent = Mathf.RoundToInt(game.PlayStats.progress * 100f);
		Assert.True(percent >= 10);
		Assert.Equal(1, SaveManager.Instance.GetDailyChallengeProgress().tries);

		game.ReturnToMainMenu();
		Assert.True(Player.RunUntil(() => Find<MainMenuGui>() != null, 5));
		Player.Run(1f);
		Assert.Equal(percent + "%", Find<MainMenuGui>().dailyPercentText.text);
	}

	[Fact]
	public void OnANewDayTheMainMenuShowsTodaysPercent()
	{
		OpenMainMenu();
		SaveManager.Instance.GetDailyChallenge().lastLaunchTime = DateTime.Now.Date.AddDays(-1).Ticks;
		// A 100 result is registered on a challenge launched yesterday, yet the menu shows "0%"
		// for today.
		SaveManager.Instance.RegisterDailyResult(100, true, new List<Position>(), 0);

		SceneLoader.LoadLevel(2, new Hashtable());
		Assert.True(Player.RunUntil(() => Find<MainMenuGui>() != null, 5));
		Player.Run(0.5f);
		Assert.Equal("0%", Find<MainMenuGui>().dailyPercentText.text);
	}

	[Fact]
	public void BackFromTheLevelSelectOpenedAfterAStageReachesTheMainMenu()
	{
		PlayStage(0, 0).ReturnToMainMenu();
		Assert.True(Player.RunUntil(() => Find<LevelSelectGui>() != null, 5));

		Player.KeyPress(KeyCode.Escape);
		Player.Run(0.2f);
		Assert.NotNull(Find<MainMenuGui>());
		Assert.Null(Find<LevelSelectGui>());
	}

	[Fact]
	public void WithoutTheServersTimeTheDailyButtonShowsTheNoConnectionDialog()
	{
		MainMenuGui menu = OpenMainMenu();
		// Cleared after the menu has opened, so only the button press sees the server time
		// missing.
		Server_Miririo.isOnlineTime = false;

		menu.ButtonDailyChallengePressed();

		Assert.True(Find<MessagePopup>() != null);
		Assert.False(menu.difficultySelectGui.gameObject.activeInHierarchy);
	}
}
