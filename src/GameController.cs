/*
 * Runs one play session of the level scene. Awake creates the shared service objects from prefabs
 * and registers for input. OnLevelDataSet reads the scene Hashtable to pick normal stage, daily
 * challenge or tutorial, and to see whether this is a restart. Start waits three frames, then sets
 * up music, level, ball, camera and the other controllers in order and raises onInitialized, which
 * drops the ball in. After that, state moves from Initialized to BallAppeared, then to Playing on
 * a tap, then to a finished state. Restart, next level and menu calls pack a new Hashtable and
 * load another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
* This component should only exist once in the level scene.
* It is responsible for the main game logic.
*/
public class GameController : MonoBehaviour, IInputListener {
	/// <summary>
	/// Keys of the Hashtable passed to SceneLoader.LoadLevel: OnLevelDataSet reads them and
	/// RestartGame and NextLevel write them, so both sides must use these exact strings.
	/// </summary>
	public const string StageData = "stageData";
	public const string DailyChallengeData = "dailyChallenge";
	public const string TutorialData = "tutorialData";
	public const string RestartedData = "restarted";
	public const string PersistentLevelData = "persistentLevel";
	public const string StartPositionData = "startPosition";
	public const string CheckpointData = "checkpointData";

	/* external prefabs */
	public Database prefabDatabasePrefab;
	public ConfigDatabase configDatabasePrefab;
	public SaveDatabase saveDatabasePrefab;
	public SectionDatabase sectionDatabasePrefab;
	public SaveManager saveManagerPrefab;
	public AudioEvents audioControllerPrefab;
	public AchievementController achievementControllerPrefab;
	public QualityManager qualityManagerPrefab;
	public DailyEventController dailyEventControllerPrefab;

	/* inspector */
	public BeatController beatController;
	public LevelController levelController;
	public BallController ballController;
	public InputController inputController;
	public CameraController cameraController;
	public BackgroundShaderController backgroundController;
	public PlayStatsController playStatsController;
	public FloatingNumberController floatingNumberController;
	public StartMachineController startMachine;

	/* internal */
	[HideInInspector]
	public Database prefabDatabase;
	[HideInInspector]
	public ConfigDatabase configDatabase;
	[HideInInspector]
	public SaveDatabase saveDatabase;
	[HideInInspector]
	public SectionDatabase sectionDatabase;
	[HideInInspector]
	public SaveManager saveManager;
	[HideInInspector]
	public AudioEvents audioController;
	[HideInInspector]
	public AchievementController achievementController;
	[HideInInspector]
	public QualityManager qualityManager;
	[HideInInspector]
	public DailyEventController dailyEventController;

	/* game data */
	public StageData stageData;
	public DailyChallengeData dailyChallengeData;
	public TutorialData tutorialData;

	/// <summary>
	/// True whenever the RestartedData key is present, whatever value it holds.
	/// </summary>
	private bool isRestarted;
	/// <summary>
	/// Only assigned when the CheckpointData key is present; otherwise it stays null on a fresh
	/// component.
	/// </summary>
	private PlayStats checkpointData;
	/// <summary>
	/// Takes priority over the checkpoint position in InitBall.
	/// </summary>
	private Position? startPosition;

	[HideInInspector]
	public GameState state;
	[HideInInspector]
	public MusicSelectState musicSelectState;

	/// <summary>
	/// Level object carried over by RestartGame; when set, InitLevel reuses it instead of building
	/// a new one.
	/// </summary>
	private Level persistentLevel;

	/// <summary>
	/// Set at the end of Initialize; InputOccured ignores input for startDelay after it, so
	/// initializing at 5.0 s blocks taps until 5.1 s.
	/// </summary>
	private float startTimer;
	private float startDelay = 0.1f;

	/* events */
	public System.Action onInitialized = () => {};
	public System.Action<CharacterId> onBallAppeared = a => {};

	public System.Action onGameStarted = () => {};
	public System.Action<bool> onGameEnded = (bool a) => {};

	public System.Action onBeginMusicSelect = () => {};
	public System.Action<MusicType> onMusicSelected = (MusicType a) => {};

	public System.Action<TileData> onPickup = a => {};
	public System.Action onBallKilled = () => {};
	public System.Action onBallFinished = () => {};
	public System.Action<TileData> onCheckpoint = a => {};

	public System.Action onGameWillExit = () => {};
	
	private static GameController instance = null;
	
	public bool IsNormalStage {
		get {
			// Any non-null stageData counts, even if other mode data is also set.
			return !object.ReferenceEquals(stageData, null);
		}
	}
	
	public bool IsDailyChallenge {
		get {
			return !object.ReferenceEquals(dailyChallengeData, null);
		}
	}
	
	public bool IsTutorial {
		get {
			return !object.ReferenceEquals(tutorialData, null);
		}
	}
	
	public bool IsRestarted {
		get {
			return isRestarted;
		}
	}
	
	/// <summary>
	/// Stats from a checkpoint restart; null on a normal start.
	/// </summary>
	public PlayStats SavedCheckpointAfterRestart {
		get {
			return checkpointData;
		}
	}
	
	public PlayStats PlayStats {
		get {
			return playStatsController.playStats;
		}
	}
	
	public static GameController Instance {
		get {
			// Falls back to searching the scene when read before Awake has assigned it.
			if (object.ReferenceEquals(instance, null)) {
				instance = FindObjectOfType<GameController>();
			}
			
			return instance;
		}
	}
	
	void Awake() {
		// -1 lets the platform use its default frame rate.
		Application.targetFrameRate = -1;
		instance = this;
		
		/* instantiate prefabs */
		prefabDatabase = Instantiate(prefabDatabasePrefab);
		prefabDatabase.transform.parent = transform;
		
		configDatabase = Instantiate(configDatabasePrefab);
		configDatabase.transform.parent = transform;

		saveDatabase = Instantiate(saveDatabasePrefab);
		saveDatabase.transform.parent = transform;

		sectionDatabase = Instantiate(sectionDatabasePrefab);
		sectionDatabase.transform.parent = transform;

		saveManager = Instantiate(saveManagerPrefab);
		saveManager.transform.parent = transform;
		saveManager.Init(saveDatabase, configDatabase);

		audioController = Instantiate(audioControllerPrefab);
		audioController.transform.parent = transform;

		achievementController = Instantiate(achievementControllerPrefab);
		achievementController.transform.parent = transform;

		qualityManager = Instantiate(qualityManagerPrefab);
		qualityManager.transform.parent = transform;

		dailyEventController = Instantiate(dailyEventControllerPrefab);
		dailyEventController.transform.parent = transform;

		inputController.AddInputListener(this);
		
		// Added in Awake, so it runs before any handler added later when Initialize raises the
		// event.
		onInitialized += OnGameInitialized;
	}
	
	/// <summary>
	/// Each mode field is set from its key or cleared to null, so data left from an earlier load
	/// cannot leak into this one.
	/// </summary>
	void OnLevelDataSet(Hashtable data) {
		if (data.ContainsKey(StageData)) {
			stageData = (StageData)data[StageData];
		} else {
			stageData = null;
		}
		
		if (data.ContainsKey(DailyChallengeData)) {
			dailyChallengeData = (DailyChallengeData)data[DailyChallengeData];
		} else {
			dailyChallengeData = null;
		}
		
		if (data.ContainsKey(TutorialData)) {
			tutorialData = (TutorialData)data[TutorialData];
		} else {
			tutorialData = null;
		}

		// The Hashtable indexer yields null for a missing key, so `as` leaves startPosition null
		// when none was passed.
		startPosition = data[StartPositionData] as Position?;
		
		if (data.ContainsKey(RestartedData)) {
			isRestarted = true;
		} else {
			isRestarted = false;
		}
		
		if (data.ContainsKey(PersistentLevelData)) {
			persistentLevel = data[PersistentLevelData] as Level;
		}
		
		if (data.ContainsKey(CheckpointData)) {
			checkpointData = data[CheckpointData] as PlayStats;
		}
	}
	
	void Start() {
		StartCoroutine(Initialize());
	}
	
	IEnumerator Initialize() {
		/* need three frames for those spins to init properly. not sure why */
		yield return null;
		yield return null;
		yield return null;

		// Order matters: InitLevel registers the level with the beat controller set up in
		// InitMusic, and InitBall falls back to the built level's start position.
		InitMusic();
		InitLevel();
		InitBall();
		InitCamera();
		InitBackground();
		InitStats();
		InitFloatingNumbers();
		InitStartMachine();
		InitAchievements();
		
		// Set before onInitialized so DropDownBallCoroutine sees Initialized after its wait.
		state = GameState.Initialized;
		onInitialized();

		AdvertManager.Instance.LoadRewardVideo(null);
		AdvertManager.Instance.LoadInterstitial();

		// Added after onInitialized has fired, so ball deaths reach the advert manager from here
		// on.
		onBallKilled += AdvertManager.Instance.OnBallKilled;
		
		// Starts the input grace period checked in InputOccured.
		startTimer = Time.time;
	}
	
	void InitFloatingNumbers() {
		floatingNumberController.Initialize();
	}
	
	void InitStartMachine() {
		startMachine.Initialize();
	}
	
	/// <summary>
	/// A reused persistent level skips both building and the start analytics.
	/// </summary>
	void InitLevel() {
		if (persistentLevel != null) {
			levelController.BuildLevel(persistentLevel);
		} else {
			if (IsNormalStage) {
				levelController.BuildLevel(LevelData.CreateFromSave(stageData.levelResource));

				Dictionary<string, string> properties = new Dictionary<string, string>();

				int levelPack = Instance.stageData.levelPackNumber;
				// One-based overall stage number: pack 2, 10 stages per pack, level 3 gives 2 * 10
				// + 3 + 1 = 24.
				int levelNumber = levelPack * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;
				int tries = SaveManager.Instance.GetLevelProgress(levelPack, Instance.stageData.levelNumber).tries;
				properties.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());
				properties.Add("totalStars", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());

				AnalyticsManager.LogEvent("StageStarted_" + levelNumber, properties);
			} else if (IsDailyChallenge) {
				LevelData levelData = DailyChallengeBuilder.Instance.Build(dailyChallengeData);
				levelController.BuildLevel(levelData);

				AnalyticsManager.LogEvent("DailyChallengeStarted", "tries", AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString());
			} else if (IsTutorial) {
				levelController.BuildLevel(LevelData.CreateFromSave(tutorialData.levelResource));

				AnalyticsManager.LogEvent("TutorialStarted_" + tutorialData.sectionNumber, null);
			} else {
				// With no mode data at all, the "testtube" level resource is loaded.
				levelController.BuildLevel(LevelData.CreateFromSave("testtube"));
			}
		}

		// Runs on every path, so the level always receives beats.
		beatController.AddBeatListener(levelController);
	}
	
	void InitMusic() {
		// Default tempo for every mode except tutorials.
		float bpm = 177f;

		if (IsTutorial) {
			// Tutorial tempo steps up toward the end: with lastTutorial 5, section 5 plays at 177,
			// section 4 at 140 and sections 1 to 3 at 100.
			if (tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial) {
				tutorialData.bpm = 177f;
			} else if (tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial - 1) {
				tutorialData.bpm = 140f;
			} else {
				tutorialData.bpm = 100f;
			}

			bpm = tutorialData.bpm;
		}

		beatController.Initialize(new BeatTimeline(bpm));
		audioController.InitializeGameAudio(saveManager.GetSelectedMusic());
	}
	
	/// <summary>
	/// Spawn priority: explicit start position, then the checkpoint position, then the level's own
	/// start.
	/// </summary>
	void InitBall() {
		if (startPosition != null) {
			ballController.Initialize(startPosition.Value);
		} else if (checkpointData != null) {
			// Expects checkpoint stats to carry a position.
			ballController.Initialize(checkpointData.lastCheckpointPosition.Value);
		} else {
			ballController.Initialize(levelController.level.data.startPosition);
		}
	}

	void InitCamera() {
		cameraController.Initialize();
	}

	void InitBackground() {
		backgroundController.Initialize();
	}

	void InitStats() {
		playStatsController.Init(checkpointData);
	}

	void InitAchievements() {
		achievementController.Initialize();
	}

	void OnGameInitialized() {
		Logger.Log("OnGameInitialized");
		
		DropDownBall();
	}
	
	void DropDownBall() {
		StartCoroutine(DropDownBallCoroutine());
	}
	
	/// <summary>
	/// Both paths end at the same state check, because SkipIntroAnim may already have shown the
	/// ball during the wait and must not show it twice.
	/// </summary>
	IEnumerator DropDownBallCoroutine() {
		/* cancel the drop animation if ball has been restarted */
		startMachine.DropDownBall(IsRestarted);

		if (IsRestarted) {
			yield return null; /* wait for BallController init to run (e.g. gets built in next frame) */
		} else {
			yield return new WaitForSeconds(startMachine.DropAnimationTime);
		}

		if (state == GameState.Initialized) {
			ballController.ball.Appear();
			state = GameState.BallAppeared;

			onBallAppeared(SaveManager.Instance.GetUsedCharacter());
		}
	}

	/// <summary>
	/// Same guard as the drop coroutine, so whichever runs first makes the ball appear and the
	/// other does nothing.
	/// </summary>
	public void SkipIntroAnim() {
		startMachine.SkipIntroAnim();
		
		if (state == GameState.Initialized) {
			ballController.ball.Appear();
			state = GameState.BallAppeared;
			onBallAppeared(SaveManager.Instance.GetUsedCharacter());
		}
	}
	
	public void StartGame() {
		// Starting is blocked while the music picker is open or hiding; SetMusicStateAfter moves it
		// on to Hidden once a music was chosen.
		if (musicSelectState == MusicSelectState.Selecting) {
			return;
		}

		state = GameState.Playing;
		onGameStarted();
		
		beatController.Play();
	}
	
	public void KillBall() {
		onBallKilled();
		
		EndGame(false);
	}
	
	public void FinishGame() {
		// Reaching or passing the last tutorial section marks the tutorial as done before the end
		// events fire.
		if (IsTutorial && tutorialData.sectionNumber >= ConfigDatabase.Instance.tutorialConfig.lastTutorial) {
			SaveManager.Instance.RegisterTutorialCompleted();
		}
		
		onBallFinished();
		
		EndGame(true);
	}
	
	/// <summary>
	/// State is set before onGameEnded so its handlers see the final result.
	/// </summary>
	void EndGame(bool success) {
		if (success) {
			state = GameState.FinishedSuccess;
		} else {
			state = GameState.FinishedFailed;
		}
		
		onGameEnded(success);
		
		beatController.Stop();
	}
	
	/// <summary>
	/// A tile without pickup data is ignored.
	/// </summary>
	public void PickUp(TileData tileData) {
		if (tileData.pickupData == null) {
			return;
		}
		
		// A coin already saved as collected for this stage or daily challenge is marked picked up,
		// so collecting it again raises no onPickup.
		if (tileData.pickupData.type == PickupType.Coin) {
			if (IsNormalStage) {
				int levelPack = stageData.levelPackNumber;
				int levelNumber = stageData.levelNumber;
				if (SaveManager.Instance.IsCoinCollected(levelPack, levelNumber, tileData.position)) {
					tileData.pickupData.isPickedUp = true;
				}
			} else if (IsDailyChallenge) {
				if (SaveManager.Instance.IsDailyCoinCollected(tileData.position)) {
					tileData.pickupData.isPickedUp = true;
				}
			} else {
				/* coins are currently being ignored in tutorial */
			}
		}
		
		// The isPickedUp flag makes each pickup fire onPickup at most once per run.
		if (tileData.pickupData != null && !tileData.pickupData.isPickedUp) {
			tileData.pickupData.isPickedUp = true;
			onPickup(tileData);
		}
	}
	
	public void SaveCheckpoint(TileData tileData) {
		playStatsController.SaveCheckpoint(tileData.position);
		
		onCheckpoint(tileData);
	}
	
	/// <summary>
	/// Scene 6 gets the stage name with terrain loading; a daily challenge loads scene 7 with no
	/// data; a tutorial only raises onGameWillExit.
	/// </summary>
	public void ReturnToEditor() {
		onGameWillExit();

		Hashtable data = new Hashtable();
		
		if (IsNormalStage) {
			data.Add("name", stageData.levelResource);
			data.Add("loadTerrain", true);
			SceneLoader.LoadLevel(6, false, data); /* editor */
		} else if (IsDailyChallenge) {
			SceneLoader.LoadLevel(7, false); /* daily challenge */
		}
	}
	
	public void ReturnToMainMenu() {
		onGameWillExit();
		
		Hashtable data = new Hashtable();
		// Passed whatever stageData is, including null outside a normal stage.
		data.Add("levelToSelect", stageData);

		if (IsNormalStage) {
			int levelPack = Instance.stageData.levelPackNumber;
			int levelNumber = levelPack * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;

			AnalyticsManager.LogEvent("IngameMenuPressed", "stage", levelNumber.ToString());
		} else if (IsDailyChallenge) {
			// A daily challenge reports the key string "dailyChallenge" as its stage.
			AnalyticsManager.LogEvent("IngameMenuPressed", "stage", GameController.DailyChallengeData);
		} else if (IsTutorial) {
			AnalyticsManager.LogEvent("IngameMenuPressed", "stage", Instance.tutorialData.sectionNumber.ToString());
		}

		SceneLoader.LoadLevel(2, false, data); /* level select */
	}
	
	public void RestartGame(bool fromCheckpoint) {
		Hashtable data = new Hashtable();
		
		// The checkpoint is copied so the next scene's stats get their own lists.
		if (fromCheckpoint && playStatsController.IsCheckpointAvailable()) {
			data[CheckpointData] = new PlayStats(playStatsController.lastCheckpoint);

			// Only a normal stage has the stageData these analytics come from.
			if (IsNormalStage) {
				Dictionary<string, string> properties = new Dictionary<string, string>();

				int levelPack = Instance.stageData.levelPackNumber;
				int levelNumber = levelPack * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;
				int tries = SaveManager.Instance.GetLevelProgress(levelPack, Instance.stageData.levelNumber).tries;
				properties.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());
				// progress 0.437 gives 44 before AnalyticsManager.RoundDown.
				int percent = Mathf.RoundToInt(PlayStats.progress * 100f);
				properties.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
				properties.Add("points", AnalyticsManager.RoundDown(PlayStats.NumberOfPointsCollected, 10).ToString());
				properties.Add("difficulty", LaneCalculator.GetDifficultyForHeight(Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig).ToString());
				properties.Add("totalStars", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());

				AnalyticsManager.LogEvent("CheckpointUsed_" + levelNumber, properties);
			}
		}

		if (IsNormalStage) {
			data[StageData] = stageData;
		} else if (IsDailyChallenge) {
			data[DailyChallengeData] = dailyChallengeData;			
		} else if (IsTutorial) {
			data[TutorialData] = tutorialData;
		}
		
		// Makes the next scene skip the drop animation and wait a single frame instead.
		data.Add(RestartedData, true);

		// The level is detached and kept through the scene load, then handed over under
		// PersistentLevelData so InitLevel can reuse it.
		Level level = levelController.level;
		level.transform.SetParent(null);
		DontDestroyOnLoad(level.gameObject);
		
		data.Add(PersistentLevelData, level);
		
		SceneLoader.LoadLevel(4, false, data);
	}
	
	/// <summary>
	/// The daily challenge has no next level here.
	/// </summary>
	public void NextLevel() {
		if (IsNormalStage) {
			int levelPack = Instance.stageData.levelPackNumber;
			int levelNumber = Instance.stageData.levelNumber;
			
			/* if next level is the last level in a levelpack, go to next level pack, otherwise raise level number */
			bool isPackComplete = false;
			if(levelPack >= 0) {
				// With 5 resources in the pack, level 4 gives 4 >= 4, so play moves to level 0 of
				// the next pack; a negative pack skips this check and only raises the level
				// number.
				isPackComplete = levelNumber >= (Database.Instance.levelPacks[levelPack].levelResources.Length - 1);
			}
			
			if (isPackComplete) {
				levelPack++;
				levelNumber = 0;
			} else {
				levelNumber++;
			}
			
			// Nothing loads if the target level is still locked.
			if (SaveManager.Instance.IsLevelUnlocked(levelPack, levelNumber)) {
				string level = prefabDatabase.levelPacks[levelPack].levelResources[levelNumber];
				
				StageData stage = new StageData();
				stage.levelResource = level;
				stage.levelPackNumber = levelPack;
				stage.levelNumber = levelNumber;

				Hashtable data = new Hashtable();
				data.Add(StageData, stage);
				
				SceneLoader.LoadLevel(4, data);
			}
		} else if (IsTutorial) {
			// The next tutorial's resource name is "tutorial" plus its section number; after the
			// last section, play returns to level select with an empty stage.
			if (tutorialData.sectionNumber < ConfigDatabase.Instance.tutorialConfig.lastTutorial) {
				TutorialData data = new TutorialData();
				data.sectionNumber = tutorialData.sectionNumber + 1;
				data.levelResource = "tutorial" + data.sectionNumber;
				
				Hashtable table = new Hashtable();
				table.Add(TutorialData, data);
				
				SceneLoader.LoadLevel(4, table);
			} else {
				Hashtable table = new Hashtable();
				table.Add("levelToSelect", new StageData(string.Empty, 0, 0));
				SceneLoader.LoadLevel(2, false, table); /* level select */
			}
		}
	}
	
	public void PauseGame() {
	}
	
	/// <summary>
	/// Only opens from None and returns whether it did; opening also skips the intro.
	/// </summary>
	public bool BeginMusicSelect() {
		if (musicSelectState == MusicSelectState.None) {
			SkipIntroAnim();
			musicSelectState = MusicSelectState.Selecting;
						
			onBeginMusicSelect();

			return true;
		}

		return false;
	}
	
	public void SelectMusic(MusicType music) {
		if (musicSelectState == MusicSelectState.Selecting) {
			saveManager.SetSelectedMusic(music);
			onMusicSelected(music);
			// Selecting stays blocked in StartGame for 0.8 s; Hidden is not None, so the picker
			// cannot be opened again.
			StartCoroutine(SetMusicStateAfter(MusicSelectState.Hidden, 0.8f)); /* after disappear anim */
		}
	}
	
	/// <summary>
	/// The parameter shadows the field name; the assignment below writes musicSelectState.
	/// </summary>
	IEnumerator SetMusicStateAfter(MusicSelectState state, float seconds) {
		yield return new WaitForSeconds(seconds);
		
		musicSelectState = state;
	}
	
	public void InputOccured(InputEventType inputType) {
		if (startTimer + startDelay > Time.time) {
			return;
		}
		
		switch (inputType) {
			case InputEventType.TouchStart: {
				// BallAppeared is checked before SkipIntroAnim can set it, so a tap during the
				// intro only shows the ball and a second tap is needed to start.
				if (state == GameState.BallAppeared) {
					StartGame();
				}
				if (state == GameState.Initialized) {
					SkipIntroAnim();
				}

				break;
			}
			
			default: break;
		}
	}
}
