/*
 * Assembles the menu scene in code. It makes sure a Server_Miririo exists, then builds the camera
 * and a canvas that carries GameGuiController and MenuSystem with its two layers. The shop panels,
 * popups, difficulty select and back button controller are built first, so BuildMainMenuPanel can
 * take them as arguments. Each panel and popup these builders make is set inactive once its fields
 * are filled. Templates sit under an inactive prefabs root. The finished main menu goes both to
 * MenuController and to the gui layer as its root panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 2, the menu: MenuController with its prefabs, the canvas with the MenuSystem (its gui and
	/// popup layers holding the main menu, the difficulty select, SHOP's panels, the message, news and
	/// voicemaker info popups), GameGuiController, WaitingBlocker, InternetChecker, the
	/// ScreenTransition and its transitions, the EventSystem and the back key's controller.
	/// </summary>
	public static void Menu2()
	{
		// Server_Miririo lives on the start screen's persistent PluginManager object; a menu started
		// on its own gets one of its own.
		if (Object.FindObjectOfType<Server_Miririo>() == null)
		{
			SceneKit.Make<Server_Miririo>("Server_Miririo");
		}

		SceneKit.Make<EventSystem>("EventSystem");
		// The camera made here becomes the canvas's worldCamera below.
		Camera camera = SceneKit.Make<Camera>("Main Camera");

		// Templates that play the part of prefab assets: Instantiate clones them, they never show.
		Transform prefabs = SceneKit.Obj("Menu Prefabs").transform;
		// Because the root is inactive, Program's Hierarchy(false) never lists the templates and
		// click cannot target them. TryParseArg still finds them by name, since it also searches
		// inactive objects.
		prefabs.gameObject.SetActive(false);

		Canvas canvas = SceneKit.Make<Canvas>("Canvas");
		canvas.worldCamera = camera;
		// GameGuiController and MenuSystem share the canvas object. The background is a child
		// CanvasGroup with an Image beside it.
		GameGuiController gameGui = canvas.gameObject.AddComponent<GameGuiController>();
		gameGui.background = SceneKit.Make<CanvasGroup>("Background", canvas.transform);
		gameGui.background.gameObject.AddComponent<Image>();

		MenuSystem menuSystem = canvas.gameObject.AddComponent<MenuSystem>();
		menuSystem.guiLayer = SceneKit.Make<MenuLayer>("GUI Layer", canvas.transform);
		menuSystem.popupLayer = SceneKit.Make<MenuLayer>("Popup Layer", canvas.transform);
		// Only the popup layer gets stackPanels set; the gui layer keeps whatever value it has.
		menuSystem.popupLayer.stackPanels = true;
		Transform guiLayer = menuSystem.guiLayer.transform;
		Transform popupLayer = menuSystem.popupLayer.transform;

		// These are built before the main menu because BuildMainMenuPanel wires its buttons and
		// fields to them. The message popup goes straight into MenuSystem.
		ShopPanels shop = BuildShopPanels(guiLayer, popupLayer);
		menuSystem.messagePopup = BuildMessagePopup(popupLayer);
		day news = BuildNewsPopup(popupLayer);
		VoicemakerInfoPopup voicemaker = BuildVoicemakerInfoPopup(popupLayer);
		DifficutlySelectGui difficulty = BuildDifficultySelectPanel(guiLayer);

		BackButtonController backButton = SceneKit.Make<BackButtonController>("Back Button Controller", canvas.transform);
		MainMenuGui mainMenu = BuildMainMenuPanel(guiLayer, prefabs, shop, difficulty, news, voicemaker, backButton);

		// The blocker child, with its Image and "Please wait..." text, starts inactive, while the
		// WaitingBlocker component's own object stays active.
		WaitingBlocker waitingBlocker = SceneKit.Make<WaitingBlocker>("Waiting Blocker", canvas.transform);
		waitingBlocker.blocker = SceneKit.Obj("Blocker", waitingBlocker.transform);
		waitingBlocker.blocker.AddComponent<Image>();
		SceneKit.MakeText("Text", waitingBlocker.blocker.transform, "Please wait...");
		waitingBlocker.blocker.SetActive(false);

		SceneKit.Make<InternetChecker>("InternetChecker");

		// Transition 0 covers for the stages and the editor, 1 (HorizontalLines) is the one the
		// splash hands over with on the first start.
		ScreenTransition transition = SceneKit.Make<ScreenTransition>("ScreenTransition");
		transition.canvas = SceneKit.Make<Canvas>("Transition Canvas", transition.transform);
		transition.transitionTime = 0.5f;
		transition.screenTransitionPrefabs = new MenuPanel[] {
			TransitionTemplate("Fade Transition", prefabs),
			TransitionTemplate("Horizontal Lines Transition", prefabs)
		};

		MenuController menu = SceneKit.Make<MenuController>("MenuController");
		// The eight manager fields get objects from SceneKit.Prefab by name, not objects placed in
		// this scene.
		menu.databasePrefab = SceneKit.Prefab<Database>("Database");
		menu.saveDatabasePrefab = SceneKit.Prefab<SaveDatabase>("SaveDatabase");
		menu.configDatabasePrefab = SceneKit.Prefab<ConfigDatabase>("ConfigDatabase");
		menu.audioControllerPrefab = SceneKit.Prefab<AudioEvents>("AudioEvents");
		menu.saveManagerPrefab = SceneKit.Prefab<SaveManager>("SaveManager");
		menu.qualityManagerPrefab = SceneKit.Prefab<QualityManager>("QualityManager");
		menu.dailyEventControllerPrefab = SceneKit.Prefab<DailyEventController>("DailyEventController");
		menu.inputControllerPrefab = SceneKit.Prefab<InputController>("InputController");
		// One MainMenuGui is both MenuController's main menu and the gui layer's root panel. The
		// level select panel is likewise shared between MenuController and MainMenuGui.
		menu.mainMenuPanel = mainMenu;
		menuSystem.guiLayer.rootPanel = mainMenu;
		menu.levelSelectPanel = shop.levelSelect;
	}

	/// <summary>
	/// Builds the main menu with its buttons wired to MainMenuGui methods. The Characters, Store
	/// and Info buttons use lambdas that capture the panels passed in, so those must already exist
	/// when a button is clicked.
	/// </summary>
	static MainMenuGui BuildMainMenuPanel(Transform guiLayer, Transform prefabs, ShopPanels shop, DifficutlySelectGui difficulty,
		day news, VoicemakerInfoPopup voicemaker, BackButtonController backButton)
	{
		MainMenuGui gui = SceneKit.Make<MainMenuGui>("Main Menu Panel", guiLayer);
		gui.gameObject.AddComponent<Animator>();
		gui.difficultySelectGui = difficulty;
		gui.levelSelectPanel = shop.levelSelect;
		gui.daypop = news;
		gui.backButton = backButton;

		// The logo template lives under the inactive prefabs root. logoSpawner is a child of the
		// panel and serves as the spawn parent.
		GameObject logo = SceneKit.Obj("Main Menu Logo", prefabs);
		logo.AddComponent<Image>();
		gui.mainMenuLogoPrefab = logo;
		gui.logoSpawner = SceneKit.Obj("Logo Spawner", gui.transform).transform;

		Button play = SceneKit.MakeButton("Play Button", gui.transform, "Play", gui.ButtonPlayPressed);
		// The Play button is the panel's only initially selected object.
		gui.initiallySelected = new GameObject[] { play.gameObject };

		Button daily = SceneKit.MakeButton("Daily Challenge Button", gui.transform, "Daily Challenge", gui.ButtonDailyChallengePressed);
		// The CanvasGroup and Image sit on the daily button's own object; the percent and
		// countdown texts are its children.
		gui.dailyChallangeButton = daily.gameObject.AddComponent<CanvasGroup>();
		gui.dailyChallangeColor = daily.gameObject.AddComponent<Image>();
		gui.dailyPercentText = SceneKit.MakeText("Daily Percent Text", daily.transform, "");
		gui.dailyCountdownText = SceneKit.MakeText("Daily Countdown Text", daily.transform, "");

		Button newsButton = SceneKit.MakeButton("News Button", gui.transform, "News", gui.PushNewsButton);
		gui.plashAnimation = SceneKit.Obj("News Highlight", newsButton.transform);
		gui.plashAnimation.AddComponent<Animator>();

		SceneKit.MakeButton("Characters Button", gui.transform, "Characters", () => gui.ButtonOpenScreen(shop.characterSelect));
		SceneKit.MakeButton("Store Button", gui.transform, "Store", () => gui.ButtonOpenScreen(shop.store));
		SceneKit.MakeButton("Info Button", gui.transform, "Info", () => gui.ButtonOpenPopup(voicemaker));
		SceneKit.MakeButton("Editor Button", gui.transform, "Editor", gui.ButtonEditorPressed);
		SceneKit.MakeButton("More Games Button", gui.transform, "More Games", gui.MoreGamesButton);
		SceneKit.MakeButton("Exit Button", gui.transform, "Exit", gui.ButtonExitPressed);

		// Shown by MainMenuGui.Update while the server's offer-wall switch is "1".
		Button offerWall = SceneKit.MakeButton("Offer Wall Button", gui.transform, "Free Coins", gui.ButtonOfferWall);
		gui.offwallbutton = offerWall.gameObject;
		gui.offerWallButtonAnimator = offerWall.gameObject.AddComponent<Animator>();
		offerWall.gameObject.SetActive(false);

		// The sub-buttons fold out of the Google Play button once signed in.
		Button googlePlay = SceneKit.MakeButton("Google Play Button", gui.transform, "Google Play", gui.ButtonGooglePlayPressed);
		gui.subbuttons = SceneKit.Make<Subbuttons>("Subbuttons", googlePlay.transform);
		Button achievements = SceneKit.MakeButton("Achievements Button", gui.subbuttons.transform, "Achievements", gui.ButtonAchievementsPressed);
		Button leaderboards = SceneKit.MakeButton("Leaderboards Button", gui.subbuttons.transform, "Leaderboards", gui.ButtonLeaderboardPressed);
		Button logout = SceneKit.MakeButton("Logout Button", gui.subbuttons.transform, "Log Out", gui.ButtonLogoutPressed);
		// The three sub-buttons are listed in buttons and each starts inactive.
		// achievementsButtonObject refers to the same object as the first of them.
		gui.subbuttons.buttons = new GameObject[] { achievements.gameObject, leaderboards.gameObject, logout.gameObject };
		foreach (GameObject button in gui.subbuttons.buttons)
		{
			button.SetActive(false);
		}
		gui.achievementsButtonObject = achievements.gameObject;

		gui.cloudSaveIndicator = SceneKit.Make<CloudSaveIndicator>("Cloud Save Indicator", gui.transform);
		gui.cloudSaveIndicator.progress = SceneKit.MakeText("Progress", gui.cloudSaveIndicator.transform, "Syncing...").gameObject;
		gui.cloudSaveIndicator.success = SceneKit.MakeText("Success", gui.cloudSaveIndicator.transform, "Synced").gameObject;
		gui.cloudSaveIndicator.error = SceneKit.MakeText("Error", gui.cloudSaveIndicator.transform, "Sync failed").gameObject;
		// All three state texts start inactive, while the indicator object itself stays active.
		gui.cloudSaveIndicator.progress.SetActive(false);
		gui.cloudSaveIndicator.success.SetActive(false);
		gui.cloudSaveIndicator.error.SetActive(false);

		// The panel is deactivated last, after every field has been set.
		gui.gameObject.SetActive(false);
		return gui;
	}

	/// <summary>
	/// Easy is initially selected; the panel ends up inactive like the others.
	/// </summary>
	static DifficutlySelectGui BuildDifficultySelectPanel(Transform guiLayer)
	{
		DifficutlySelectGui gui = SceneKit.Make<DifficutlySelectGui>("Difficulty Select Panel", guiLayer);
		gui.gameObject.AddComponent<Animator>();
		Button easy = SceneKit.MakeButton("Easy Button", gui.transform, "Easy", gui.ButtonEasyPressed);
		SceneKit.MakeButton("Medium Button", gui.transform, "Medium", gui.ButtonMediumPressed);
		SceneKit.MakeButton("Hard Button", gui.transform, "Hard", gui.ButtonHardPressed);
		SceneKit.MakeButton("Back Button", gui.transform, "Back", gui.ButtonBackToPreviousScreen);
		gui.initiallySelected = new GameObject[] { easy.gameObject };
		gui.gameObject.SetActive(false);
		return gui;
	}

	static MessagePopup BuildMessagePopup(Transform popupLayer)
	{
		MessagePopup popup = SceneKit.Make<MessagePopup>("Message Popup", popupLayer);
		popup.gameObject.AddComponent<Animator>();
		// Icon objects are named after the IconType value of their index, so icons[i] lines up
		// with the enum value i. An index with no enum member would print as its number, for
		// example "3 Icon".
		popup.icons = new GameObject[4];
		for (int i = 0; i < popup.icons.Length; i++)
		{
			popup.icons[i] = SceneKit.Make<Image>(((MessagePopup.IconType)i) + " Icon", popup.transform).gameObject;
		}
		popup.messageText = SceneKit.MakeText("Message Text", popup.transform, "");
		// Three buttons named Popup Button 1 to 3, each with its Button on its own object and Ring
		// and Text as children. The first is initially selected.
		popup.buttons = new PopupButton[3];
		for (int i = 0; i < popup.buttons.Length; i++)
		{
			PopupButton button = SceneKit.Make<PopupButton>("Popup Button " + (i + 1), popup.transform);
			button.button = button.gameObject.AddComponent<Button>();
			button.ring = SceneKit.Make<Image>("Ring", button.transform);
			button.text = SceneKit.MakeText("Text", button.transform, "");
			popup.buttons[i] = button;
		}
		popup.initiallySelected = new GameObject[] { popup.buttons[0].gameObject };
		popup.gameObject.SetActive(false);
		return popup;
	}

	static day BuildNewsPopup(Transform popupLayer)
	{
		day popup = SceneKit.Make<day>("News Popup", popupLayer);
		popup.gameObject.AddComponent<Animator>();
		popup.adplane = SceneKit.Make<Renderer>("Ad Plane", popup.transform).gameObject;
		SceneKit.MakeButton("Close Button", popup.transform, "Close", popup.ButtonCloseCurrentPopup);
		popup.gameObject.SetActive(false);
		return popup;
	}

	static VoicemakerInfoPopup BuildVoicemakerInfoPopup(Transform popupLayer)
	{
		VoicemakerInfoPopup popup = SceneKit.Make<VoicemakerInfoPopup>("Voicemaker Info Popup", popupLayer);
		popup.gameObject.AddComponent<Animator>();
		// The three page texts are stored in display order; the page number text starts empty.
		popup.pages = new Text[] {
			SceneKit.MakeText("Page 1", popup.transform, "The voices of the game come from the voicemakers."),
			SceneKit.MakeText("Page 2", popup.transform, "Every character sings with a voice of its own."),
			SceneKit.MakeText("Page 3", popup.transform, "Thanks to everyone who lent us a voice!")
		};
		popup.pageNumber = SceneKit.MakeText("Page Number Text", popup.transform, "");
		popup.previousButton = SceneKit.MakeButton("Previous Button", popup.transform, "<", popup.ButtonPreviousPage);
		popup.nextButton = SceneKit.MakeButton("Next Button", popup.transform, ">", popup.ButtonNextPage);
		SceneKit.MakeButton("Close Button", popup.transform, "Close", popup.ButtonCloseCurrentPopup);
		popup.gameObject.SetActive(false);
		return popup;
	}

	/// <summary>
	/// Each template is a MenuPanel with an Animator and an Image, placed under the inactive
	/// prefabs root.
	/// </summary>
	static MenuPanel TransitionTemplate(string name, Transform prefabs)
	{
		MenuPanel transition = SceneKit.Make<MenuPanel>(name, prefabs);
		transition.gameObject.AddComponent<Animator>();
		transition.gameObject.AddComponent<Image>();
		return transition;
	}
}
