/*
 * Runs the in-game HUD: it shows the progress bar, coins, daily progress, stage info, difficulty
 * arrow, menu buttons and tap feedback. Start caches the localized difficulty labels and waits for
 * GameController's onInitialized event. OnGameInitialized then subscribes to input, play stats,
 * lane changes, game start and game end, and turns widgets on or off for normal stages, daily
 * challenges and the tutorial. During play, stats changes redraw the progress widgets, and the
 * first entry into each lane type shows the difficulty arrow. Touches can show a circle coloured
 * by beat timing, and the menu buttons hide when the game starts or the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using SmartLocalization;

public class IngameGui : MenuPanel, IInputListener {
	public ProgressBar progressBar;
	public DifficultyArrow difficutlyArrow;

	public GameObject coinsProgress;
	public Text coinsText;
	public DailyProgressPercent dailyProgress;

	public StageInfo stageInfo;

	public TutorialMessage tutorialMessage;

	public GameObject tutorialControllerHelp;

	public TapCircle tapCircle;

	public IngameMenuButton menuButton;
	public IngameMenuButton musicButton;
	public IngameMenuButton playButton;
	public GameObject musicHandPointer;

	/// <summary>
	/// Found in Start and used only by InputOccured to convert the pointer's screen position into
	/// canvas-local coordinates.
	/// </summary>
	private Canvas canvas;
	/// <summary>
	/// Read once from the save in OnGameInitialized; while false, InputOccured ignores every input.
	/// </summary>
	private bool needTapIndicator;

	/// <summary>
	/// Lane types already announced by UpdateDifficultyArrow, so each type shows the arrow at most
	/// once. Nothing here ever clears the set.
	/// </summary>
	private HashSet<LaneType> previouslaneDifficulties = new HashSet<LaneType>();

	/// <summary>
	/// Filled in Start so that lane changes reuse the cached labels instead of looking them up
	/// again.
	/// </summary>
	private string easyString = string.Empty;
	private string mediumString = string.Empty;
	private string hardString = string.Empty;
	private string bonusString = string.Empty;

	// Use this for initialization
	void Start () {
		canvas = GetComponentInParent<Canvas>();
		tapCircle.gameObject.SetActive(false);
		// Registration with the input, stats and ball controllers is deferred to
		// OnGameInitialized, after GameController reports it is initialized.
		GameController.Instance.onInitialized += OnGameInitialized;

		easyString = LanguageManager.Instance.GetTextValue("Difficulty.Easy");
		mediumString = LanguageManager.Instance.GetTextValue("Difficulty.Medium");
		hardString = LanguageManager.Instance.GetTextValue("Difficulty.Hard");
		bonusString = LanguageManager.Instance.GetTextValue("Difficulty.Bonus");
	}

	void OnGameInitialized () {
		GameController.Instance.inputController.AddInputListener(this);
		// Assigned with '=' rather than '+=', so this replaces any handler already set on the
		// stats controller.
		GameController.Instance.playStatsController.onPlayStatsChanged = OnPlayStatsChanged;
		GameController.Instance.ballController.onLaneChange += OnLaneChange;
		GameController.Instance.onGameStarted += OnGameStarted;
		GameController.Instance.onGameEnded += OnGameEnded;

		RefreshCoins();
		RefreshPercentageColor();
		RefreshPercentageProgress();
		ShowStageInfo();

		menuButton.Show();

		if (PlatformChecker.PlatformType == PlatformTypes.Computer) {
			playButton.Show();
		}

		// Each optional widget starts hidden, and the branches below turn on only what the current
		// mode uses.
		tutorialMessage.gameObject.SetActive(false);
		tutorialControllerHelp.SetActive(false);
		progressBar.gameObject.SetActive(false);
		musicButton.gameObject.SetActive(false);
		if (GameController.Instance.IsNormalStage) {
			progressBar.gameObject.SetActive(true);
			
			// The bar starts at zero of TotalPoints. The star markers below are placed at the
			// easy, medium and hard point thresholds on the same scale.
			progressBar.SetTotalPointsProgress(0, ConfigDatabase.Instance.pointsConfig.TotalPoints, true);
			
			progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);

			// Music selection is offered on a normal stage only when it is not resuming from a
			// checkpoint saved across a restart.
			if (GameController.Instance.SavedCheckpointAfterRestart == null) {
				musicButton.gameObject.SetActive(true);
			}
		} else if (GameController.Instance.IsDailyChallenge) {
			musicButton.gameObject.SetActive(true);
		} else if (GameController.Instance.IsTutorial) {
			tutorialMessage.gameObject.SetActive(true);

			//if at the beggining of the game, show how to chanege lane
			if (GameController.Instance.tutorialData.sectionNumber <= 2 && PlatformChecker.PlatformType == PlatformTypes.Computer) {
				tutorialControllerHelp.SetActive(true);
			}

			coinsProgress.SetActive(false);
			dailyProgress.gameObject.SetActive(false);
		}

		needTapIndicator = SaveManager.Instance.TapIndicator;
	}

	/// <summary>
	/// StopAllCoroutines cancels a pending return-to-menu or sound-event coroutine. A successful
	/// end forces the daily progress display to full (1).
	/// </summary>
	void OnGameEnded(bool success) {
		ScreenTransition.Instance.HideImmediate();
		StopAllCoroutines();
		if (success) {
			dailyProgress.SetProgress(1f);
		}
	}

	public override void OnWillClose() {
		base.OnWillClose();

		stageInfo.Hide();
		menuButton.Hide();
		musicButton.Hide();
		
		if (PlatformChecker.PlatformType == PlatformTypes.Computer) {
			playButton.Hide();
		}
	}

	void OnGameStarted() {
		stageInfo.Hide();
		menuButton.Hide();
		musicButton.Hide();

		if (PlatformChecker.PlatformType == PlatformTypes.Computer) {
			playButton.Hide();
		}

		musicHandPointer.SetActive(false);

		// A daily challenge takes the arrow from its fixed difficulty, and an unrecognized value
		// falls back to Hard. Other modes derive the lane from the ball's current height.
		if (GameController.Instance.IsDailyChallenge) {
			switch (GameController.Instance.dailyChallengeData.difficulty) {
			case DailyChallengeDifficulty.Easy:
				UpdateDifficultyArrow(LaneType.Easy);
				break;
			case DailyChallengeDifficulty.Medium:
				UpdateDifficultyArrow(LaneType.Medium);
				break;
			case DailyChallengeDifficulty.Hard:
				UpdateDifficultyArrow(LaneType.Hard);
				break;
			default:
				UpdateDifficultyArrow(LaneType.Hard);
				break;
			}
		} else {
			UpdateDifficultyArrow(LaneCalculator.GetDifficultyForHeight(GameController.Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig));
		}
	}
	
	void OnLaneChange(LaneType laneType) {
		UpdateDifficultyArrow(laneType);
	}

	/// <summary>
	/// Example: calls with Easy, Medium, then Easy show the arrow twice, because the third call
	/// returns early since Easy is already in the set.
	/// </summary>
	void UpdateDifficultyArrow(LaneType laneType) {
		if (previouslaneDifficulties.Contains(laneType)) {
			return;
		}
		previouslaneDifficulties.Add(laneType);

		string text = string.Empty;
		Color c = Database.Instance.GetColor(LaneCalculator.GetColorForLaneType(laneType));

		switch (laneType) {
			case LaneType.Easy:
				text = easyString;
				break;
			case LaneType.Medium:
				text = mediumString;
				break;
			case LaneType.Hard:
				text = hardString;
				break;
			case LaneType.Bonus:
				text = bonusString;
				break;
			default:
				text = easyString;
				break;
		}
		
		difficutlyArrow.ShowDifficulty(text, c);
	}

	void OnPlayStatsChanged() {
		Refresh();
	}

	public void ButtonPausePressed() {
		GameController.Instance.PauseGame();
	}

	public void ButtonPlayGame() {
		menuButton.Hide();
		musicButton.Hide();
		
		if (PlatformChecker.PlatformType == PlatformTypes.Computer) {
			playButton.Hide();
		}
	}

	public void ButtonReturnToMainMenu() {
		// Input is disabled before the cover starts, so no taps reach the game during the
		// transition.
		GameController.Instance.inputController.inputEnaled = false;
		ScreenTransition.Instance.Cover();
		StartCoroutine(ButtonReturnToMainMenuAfter(ScreenTransition.Instance.transitionTime));
	}

	/// <summary>
	/// Uses unscaled time so the wait still finishes when Time.timeScale is zero, for example while
	/// paused.
	/// </summary>
	IEnumerator ButtonReturnToMainMenuAfter(float seconds) {
		float startTime = Time.unscaledTime;
		while (Time.unscaledTime < startTime + seconds) {
			yield return null;
		}
		
		GameController.Instance.ReturnToMainMenu();

		Plugin_Miririo.Event("Game", "Menu");
	}

	public void ButtonMusicSelectPressed() {
		// When BeginMusicSelect returns false, the panel-closed event is raised a frame later
		// instead.
		if (!GameController.Instance.BeginMusicSelect()) {
			StartCoroutine(OnClosedEventForSoundCoroutine());
		}

		AnalyticsManager.LogEvent("MusicChangedButtonPressed");

		Plugin_Miririo.Event("Game", "Music");
	}

	IEnumerator OnClosedEventForSoundCoroutine() {
		// One-frame delay before invoking the shared closed event.
		yield return null;
		MenuPanel.OnClosedEvent.Invoke();
	}

	/// <summary>
	/// Called on every play-stats change. It moves the bar to the collected points, then refreshes
	/// coins and daily percentage and colour.
	/// </summary>
	void Refresh() {
		int points = GameController.Instance.PlayStats.NumberOfPointsCollected;
		int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
		progressBar.SetTotalPointsProgress(points, totalPoints, true);
		
		RefreshCoins();
		RefreshPercentageProgress();
		RefreshPercentageColor();
	}

	void RefreshCoins() {
		coinsText.text = coinpl.translate(SaveManager.Instance.GetTotalCollectedCoins());
	}

	/// <summary>
	/// On a normal stage the colour follows the ball's height. A daily challenge uses its
	/// difficulty, with Hard as the fallback. The tutorial leaves the colour unchanged.
	/// </summary>
	void RefreshPercentageColor() {
		if (GameController.Instance.IsNormalStage) {
			int height = GameController.Instance.ballController.ball.GetPosition().height;
			dailyProgress.SetColor(Database.Instance.GetColor(LaneCalculator.GetColorForHeight(height, ConfigDatabase.Instance.levelConfig)));
		} else if (GameController.Instance.IsDailyChallenge) {
			ColorType c = ColorType.TileEasy;
			switch (GameController.Instance.dailyChallengeData.difficulty) {
			case DailyChallengeDifficulty.Easy:
				c = ColorType.TileEasy;
				break;
			case DailyChallengeDifficulty.Medium:
				c = ColorType.TileMedium;
				break;
			case DailyChallengeDifficulty.Hard:
				c = ColorType.TileHard;
				break;
			default:
				c = ColorType.TileHard;
				break;
			}
			dailyProgress.SetColor(Database.Instance.GetColor(c));
		}
	}

	void RefreshPercentageProgress() {
		dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
	}

	void ShowStageInfo() {
		//if has checkpoint then dont show any message
		if (GameController.Instance.playStatsController.IsCheckpointAvailable()) {
			stageInfo.ShowEmpty();
		}
		else if (GameController.Instance.IsNormalStage) {
			int levelPack = GameController.Instance.stageData.levelPackNumber;
			// Produces a 1-based global level number. For example, with stagesInPack of 12, pack 1
			// level 0 shows 13.
			int level = levelPack * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1;
			int triesToday = SaveManager.Instance.GetLevelProgress(levelPack, GameController.Instance.stageData.levelNumber).tries + 1; //+1 because its called before update
			
			stageInfo.ShowForStage(levelPack, level, triesToday);
		}
		else if (GameController.Instance.IsDailyChallenge) {
			// The +1 follows the same reasoning as the stage branch: it shows the try about to be
			// played.
			int tries = SaveManager.Instance.GetDailyChallengeProgress().tries + 1;

			stageInfo.ShowForDaily(tries);
		} else if (GameController.Instance.IsTutorial) {
			//no text if tutorial
		}
	}

	public void ShowTutorialStageInfo(string message) {
		stageInfo.ShowForTutorial(message);
	}

	public void SetTutorialMessage(string message) {
		tutorialMessage.message.text = message;
	}

	/// <summary>
	/// Only TOUCH input in the Playing state draws a circle. A tap counts as good when |BeatTime −
	/// JumpTime| &lt; Epsilon. For example, beat 1.00, jump 1.03 and epsilon 0.05 give 0.03, which
	/// is green; otherwise it is red and Play receives true.
	/// </summary>
	public void InputOccured(InputEventType inputType) {
		if (GameController.Instance.state != GameState.Playing || !needTapIndicator) {
			return;
		}

		if (inputType == InputEventType.TOUCH) {
			float beatTime = GameController.Instance.ballController.BeatTime;
			float jumpTime = GameController.Instance.ballController.JumpTime;
			float epsilon = GameController.Instance.ballController.Epsilon;
			var isGood = Mathf.Abs(beatTime - jumpTime) < epsilon;
			var color = Color.red;

			if (isGood) {
				color = Color.green;
			}

			tapCircle.gameObject.SetActive(true);
			var pointerPos = Input.mousePosition;
			Vector2 pos;
			// Uses the canvas's worldCamera so the conversion also fits camera-space canvases. The
			// result positions the circle under the pointer.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, pointerPos, canvas.worldCamera, out pos);
			tapCircle.transform.localPosition = pos;
			tapCircle.Play(color, !isGood);
		}
	}
}
