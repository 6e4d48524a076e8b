/*
 * Builds the game scene in code and wires every part into GameController's fields. Game4 creates
 * the input, the controllers, the ball, the camera and the canvas. Three helpers, BuildIngameGui,
 * BuildMusicSelectPanel and BuildResultsPopup, return the GUI roots that Game4 stores. Parts meant
 * to appear later are created inactive: the ball graphics, the floating number template, the
 * buttons, the popups and the transition cover. SceneKit.Prefab throws if a Resources asset is
 * missing, so the build stops with an exception.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 4, the game: GameController with its prefabs and every controller, the camera, and the
	/// canvas with IngameGui, its widgets, the screen transition and the popup layer with the music
	/// picker and the results popup.
	/// </summary>
	public static void Game4()
	{
		SceneKit.Make<EventSystem>("EventSystem");
		// Kept so it can be handed to GameController further down.
		InputController input = SceneKit.Make<InputController>("InputController");

		GameController game = SceneKit.Make<GameController>("GameController");
		// These fields get the loaded Resources assets themselves, not scene instances.
		game.prefabDatabasePrefab = SceneKit.Prefab<Database>("Database");
		game.configDatabasePrefab = SceneKit.Prefab<ConfigDatabase>("ConfigDatabase");
		game.saveDatabasePrefab = SceneKit.Prefab<SaveDatabase>("SaveDatabase");
		game.sectionDatabasePrefab = SceneKit.Prefab<SectionDatabase>("SectionDatabase");
		game.saveManagerPrefab = SceneKit.Prefab<SaveManager>("SaveManager");
		game.audioControllerPrefab = SceneKit.Prefab<AudioEvents>("AudioEvents");
		game.achievementControllerPrefab = SceneKit.Prefab<AchievementController>("AchievementController");
		game.qualityManagerPrefab = SceneKit.Prefab<QualityManager>("QualityManager");
		game.dailyEventControllerPrefab = SceneKit.Prefab<DailyEventController>("DailyEventController");
		game.inputController = input;

		game.beatController = SceneKit.Make<BeatController>("BeatController");
		game.levelController = SceneKit.Make<LevelController>("LevelController");
		game.levelController.levelPrefab = SceneKit.Prefab<Level>("Level");

		game.ballController = SceneKit.Make<BallController>("BallController");
		// SceneKit.Obj parents with SetParent(parent, false), so the ball keeps its local position
		// under the ball controller's object.
		Ball ball = SceneKit.Make<Ball>("Ball", game.ballController.transform);
		ball.graphics = SceneKit.Obj("Ball Graphics", ball.transform);
		ball.spriteAnimation = ball.graphics.AddComponent<BallSpriteAnimation>();
		ball.spriteAnimation.ballImage = ball.graphics.AddComponent<Image>();
		// Hidden until Ball.Appear activates the graphics.
		ball.graphics.SetActive(false);
		game.ballController.ball = ball;

		Camera camera = SceneKit.Make<Camera>("Main Camera");
		game.cameraController = camera.gameObject.AddComponent<CameraController>();

		game.backgroundController = SceneKit.Make<BackgroundShaderController>("Background");
		// FillUnset gives each still empty GameObject field, background and backgroundParticles, a
		// plain child named after the field. ApplyQuality's SetActive calls then have objects to
		// act on.
		SceneKit.FillUnset(game.backgroundController);
		game.playStatsController = SceneKit.Make<PlayStatsController>("PlayStatsController");
		game.startMachine = SceneKit.Make<StartMachineController>("Start Machine");
		game.startMachine.animator = game.startMachine.gameObject.AddComponent<Animator>();

		Canvas canvas = SceneKit.Make<Canvas>("Canvas");
		canvas.worldCamera = camera;

		game.floatingNumberController = SceneKit.Make<FloatingNumberController>("Floating Numbers", canvas.transform);
		// A template Text under the controller, deactivated on the next line so it never shows
		// itself.
		game.floatingNumberController.numberPrefab = SceneKit.Make<Text>("Floating Number", game.floatingNumberController.transform);
		game.floatingNumberController.numberPrefab.gameObject.SetActive(false);

		// Built before the results popup, because that popup's menu button calls
		// gui.ButtonReturnToMainMenu.
		IngameGui gui = BuildIngameGui(canvas.transform);
		GameGuiController gameGui = canvas.gameObject.AddComponent<GameGuiController>();
		gameGui.background = SceneKit.Make<CanvasGroup>("Background", canvas.transform);
		MenuSystem menuSystem = canvas.gameObject.AddComponent<MenuSystem>();
		menuSystem.popupLayer = SceneKit.Make<MenuLayer>("Popup Layer", canvas.transform);
		// Popups opened on this layer stack on one another.
		menuSystem.popupLayer.stackPanels = true;
		gameGui.musicSelectPanel = BuildMusicSelectPanel(menuSystem.popupLayer.transform);
		// The popup needs game and gui for its buttons' handlers.
		gameGui.resultsPanel = BuildResultsPopup(menuSystem.popupLayer.transform, game, gui);

		ScreenTransition transition = SceneKit.Make<ScreenTransition>("ScreenTransition", canvas.transform);
		transition.canvas = canvas;
		transition.transitionTime = 0.5f;
		MenuPanel cover = SceneKit.Make<MenuPanel>("Screen Transition Cover", transition.transform);
		cover.gameObject.AddComponent<Animator>();
		cover.gameObject.SetActive(false);
		// The cover is the only transition prefab, and it starts inactive.
		transition.screenTransitionPrefabs = new MenuPanel[] { cover };
	}

	static IngameGui BuildIngameGui(Transform canvas)
	{
		IngameGui gui = SceneKit.Make<IngameGui>("Ingame Gui", canvas);

		gui.progressBar = SceneKit.Make<ProgressBar>("Progress Bar", gui.transform);
		gui.progressBar.bar = SceneKit.Make<Slider>("Bar", gui.progressBar.transform);
		gui.progressBar.pointsText = SceneKit.Make<Text>("Points Text", gui.progressBar.transform);
		// Three stars, named from the loop index plus one: i = 0 gives "Star 1" and i = 2 gives
		// "Star 3".
		gui.progressBar.stars = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			gui.progressBar.stars[i] = SceneKit.Make<Image>("Star " + (i + 1), gui.progressBar.transform);
		}

		// The field name is used as it stands.
		gui.difficutlyArrow = SceneKit.Make<DifficultyArrow>("Difficulty Arrow", gui.transform);
		gui.difficutlyArrow.label = SceneKit.Make<Text>("Difficulty Text", gui.difficutlyArrow.transform);
		gui.difficutlyArrow.arrow = SceneKit.Make<Image>("Arrow", gui.difficutlyArrow.transform);
		gui.difficutlyArrow.gameObject.SetActive(false);

		// Coins is a plain object whose only content is the Text child below.
		gui.coinsProgress = SceneKit.Obj("Coins", gui.transform);
		gui.coinsText = SceneKit.Make<Text>("Coins Text", gui.coinsProgress.transform);
		gui.dailyProgress = SceneKit.Make<DailyProgressPercent>("Progress Percent", gui.transform);
		gui.dailyProgress.percentText = SceneKit.Make<Text>("Percent Text", gui.dailyProgress.transform);

		gui.stageInfo = SceneKit.Make<StageInfo>("Stage Info", gui.transform);
		gui.stageInfo.titleText = SceneKit.Make<Text>("Stage Text", gui.stageInfo.transform);
		gui.stageInfo.triesText = SceneKit.Make<Text>("Tries Text", gui.stageInfo.transform);

		gui.tutorialMessage = SceneKit.Make<TutorialMessage>("Tutorial Message", gui.transform);
		gui.tutorialMessage.message = SceneKit.Make<Text>("Message Text", gui.tutorialMessage.transform);
		gui.tutorialMessage.gameObject.SetActive(false);
		gui.tutorialControllerHelp = SceneKit.Obj("Tutorial Controller Help", gui.transform);

		gui.tapCircle = SceneKit.Make<TapCircle>("Tap Circle", gui.transform);
		gui.tapCircle.circle = SceneKit.Make<Image>("Circle", gui.tapCircle.transform);
		gui.tapCircle.offBeatMark = SceneKit.Obj("Off Beat", gui.tapCircle.transform);

		// Each button is wired to one of gui's handlers and starts hidden (see IngameButton).
		gui.menuButton = IngameButton("Menu Button", gui.transform, gui.ButtonReturnToMainMenu);
		gui.musicButton = IngameButton("Music Button", gui.transform, gui.ButtonMusicSelectPressed);
		gui.playButton = IngameButton("Play Button", gui.transform, gui.ButtonPlayGame);
		gui.musicHandPointer = SceneKit.Obj("Music Hand Pointer", gui.transform);
		return gui;
	}

	static IngameMenuButton IngameButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
	{
		IngameMenuButton button = SceneKit.Make<IngameMenuButton>(name, parent);
		// The Button sits on the same object as IngameMenuButton, and its click calls onClick.
		button.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
		button.gameObject.SetActive(false);
		return button;
	}

	/// <summary>
	/// The music picker: a button for each stage music (MusicType's Ingame values).
	/// </summary>
	static MusicSelectGui BuildMusicSelectPanel(Transform popupLayer)
	{
		MusicSelectGui panel = SceneKit.Make<MusicSelectGui>("Music Select Panel", popupLayer);
		panel.gameObject.AddComponent<Animator>();
		// Every MusicType value is checked, but only names that start with "Ingame" get a button,
		// so Menu is skipped.
		foreach (MusicType music in Enum.GetValues(typeof(MusicType)))
		{
			if (music.ToString().StartsWith("Ingame"))
			{
				// The foreach variable is fresh each iteration, so each button's lambda selects
				// its own music.
				SceneKit.MakeButton(music + " Button", panel.transform, music.ToString(), () => panel.SelectMusic(music));
			}
		}
		// Hidden until the panel is opened.
		panel.gameObject.SetActive(false);
		return panel;
	}

	/// <summary>
	/// The results popup after a run: restart, restart from the checkpoint, the next stage and back
	/// to the menu.
	/// </summary>
	static ResultsGui BuildResultsPopup(Transform popupLayer, GameController game, IngameGui gui)
	{
		ResultsGui results = SceneKit.Make<ResultsGui>("Results Popup", popupLayer);
		results.gameObject.AddComponent<Animator>();
		// false restarts the run from the beginning, and true restarts it from the checkpoint.
		SceneKit.MakeButton("Restart Button", results.transform, "Restart", () => game.RestartGame(false));
		SceneKit.MakeButton("Checkpoint Button", results.transform, "Checkpoint", () => game.RestartGame(true));
		SceneKit.MakeButton("Next Level Button", results.transform, "Next", game.NextLevel);
		SceneKit.MakeButton("Main Menu Button", results.transform, "Menu", gui.ButtonReturnToMainMenu);
		// Hidden until a run ends and the popup is shown.
		results.gameObject.SetActive(false);
		return results;
	}
}
