/*
 * Drives the menu scene through simulated frames and checks what a player would see: the panel
 * each layer shows, which objects are active, popup callbacks, quitting, and which save a cloud
 * sync keeps. The constructor gives every test a fresh host and start-up state. NewStart reuses
 * the same data folder, so a test that calls it again restarts the program over the files it left
 * behind. OpenMenu loads scene 2 directly, while StartFromStartScreen goes through scene 0 and the
 * settings load; the tests that need the server's ads, switches and time use the second.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StubServer;
using UnityEngine;
using Xunit;

// The menu system, the main menu's popups and the cloud
// sync, in scene 2 as SceneLoader loads it.
public class MenuTests
{
	/// <summary>
	/// Null until the first NewStart, which creates a new temporary folder and stores it here;
	/// later calls pass it back, so a restart keeps the save and cloud files written before.
	/// </summary>
	private string dataPath;

	public MenuTests()
	{
		NewStart();
	}

	/// <summary>
	/// The engine is reset before the start-up statics, and isshowad is cleared as well, because
	/// statics keep their values from earlier tests and a true isshowad makes ButtonOpenScreen
	/// leave the current panel in place.
	/// </summary>
	private void NewStart()
	{
		dataPath = TestGame.NewStart(dataPath);
		TestGame.ResetStartupState();
		MainMenuGui.isshowad = false;
	}

	/// <summary>
	/// Runs 1.5 simulated seconds so the scene can open its first panel before the caller looks;
	/// with no data, that panel is the main menu, as the next test asserts.
	/// </summary>
	private static MenuSystem OpenMenu(Hashtable data = null)
	{
		SceneLoader.LoadLevel(2, data);
		Player.Run(1.5f);
		return MenuController.Instance.MenuSystem;
	}

	private static MainMenuGui MainMenu
	{
		get { return (MainMenuGui)MenuController.Instance.mainMenuPanel; }
	}

	/// <summary>
	/// Indexes are in child order, matching the order of the labels given to ShowPopupMessage; an
	/// index past the button count throws because the array is indexed directly.
	/// </summary>
	private static void Press(MenuSystem menu, int button)
	{
		menu.messagePopup.GetComponentsInChildren<PopupButton>()[button].OnPointerClick(null);
	}

	[Fact]
	public void LevelDataReachesMenuControllerBeforeStart()
	{
		Hashtable data = new Hashtable();
		data[MenuController.InitialStartData] = true;
		data[MenuController.LevelToSelectData] = new StageData("pack1_stage3", 0, 2);
		// Only half a second is run, so the check below can see that no panel is open yet; one
		// more second then brings up the level select instead of the main menu.
		SceneLoader.LoadLevel(2, data);
		Player.Run(0.5f);
		MenuSystem menu = MenuController.Instance.MenuSystem;

		// The first start waits a second before anything opens, then uncovers with transition 1.
		Assert.Null(menu.guiLayer.CurrentPanel);
		Player.Run(1f);
		Assert.IsType<LevelSelectGui>(menu.guiLayer.CurrentPanel);
		Assert.True(menu.guiLayer.CurrentPanel.gameObject.activeSelf);
		Assert.False(MainMenu.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Horizontal Lines Transition(Clone)"));
	}

	[Fact]
	public void OpeningAScreenClosesTheLastAndBackReturns()
	{
		MenuSystem menu = OpenMenu();
		MainMenuGui main = MainMenu;
		MenuPanel levelSelect = MenuController.Instance.levelSelectPanel;
		Assert.Same(main, menu.guiLayer.CurrentPanel);

		main.ButtonOpenScreen(levelSelect);
		// One frame is enough for the switch: the new panel is current and active, and the old one
		// is hidden.
		Player.Step();
		Assert.Same(levelSelect, menu.guiLayer.CurrentPanel);
		Assert.Same(menu, levelSelect.MenuSystem);
		Assert.True(levelSelect.gameObject.activeSelf);
		Assert.False(main.gameObject.activeSelf);

		StoreGui store = menu.guiLayer.GetComponentInChildren<StoreGui>(true);
		levelSelect.ButtonOpenScreen(store);
		Player.Step();
		Assert.False(levelSelect.gameObject.activeSelf);

		// The back key goes back one screen, OpenPreviousPanel one more.
		Player.KeyPress(KeyCode.Escape);
		// Runs 0.2 seconds of frames after the key press, so the back key is handled before the
		// panels are compared.
		Player.Run(0.2f);
		Assert.Same(levelSelect, menu.guiLayer.CurrentPanel);
		Assert.False(store.gameObject.activeSelf);
		Assert.True(levelSelect.gameObject.activeSelf);

		// Unlike the button and key paths above, OpenPreviousPanel changes the current panel with
		// no frame run.
		menu.guiLayer.OpenPreviousPanel();
		Assert.Same(main, menu.guiLayer.CurrentPanel);
		Assert.True(main.gameObject.activeSelf);
		Assert.False(levelSelect.gameObject.activeSelf);

		// Nothing before the main menu: OpenPreviousPanel keeps it, and closing an empty popup
		// layer does nothing.
		menu.guiLayer.OpenPreviousPanel();
		menu.popupLayer.CloseCurrent();
		Assert.Same(main, menu.guiLayer.CurrentPanel);
		Assert.False(Player.QuitRequested);

		// Opening the character select clears the daily flag.
		MainMenuGui.isdaily = true;
		// Checked without stepping: the flag is cleared during the ButtonOpenScreen call itself.
		main.ButtonOpenScreen(menu.guiLayer.GetComponentInChildren<CharacterSelectGui>(true));
		Assert.False(MainMenuGui.isdaily);
	}

	[Fact]
	public void PopupMessageCallsBackThePressedButtonsIndex()
	{
		MenuSystem menu = OpenMenu();
		int pressed = -1;
		// The callback receives the position of the pressed button in the labels array, so
		// pressing index 2 yields 2.
		menu.ShowPopupMessage(MessagePopup.IconType.Coins, "Buy?", 3, new Color[] { Color.green, Color.red, Color.green },
			new string[] { "A", "B", "C" }, (int button) => { pressed = button; });

		Assert.Same(menu.messagePopup, menu.popupLayer.CurrentPanel);
		Assert.Equal("Buy?", menu.messagePopup.messageText.text);
		Assert.True(menu.messagePopup.icons[(int)MessagePopup.IconType.Coins].activeSelf);
		Assert.False(menu.messagePopup.icons[(int)MessagePopup.IconType.Alert].activeSelf);
		Press(menu, 2);
		Assert.Equal(2, pressed);
		// A submit on a button reaches the same callback as a click.
		menu.messagePopup.GetComponentsInChildren<PopupButton>()[1].OnSubmit(null);
		Assert.Equal(1, pressed);
		// The popup stays until its caller closes it.
		Assert.True(menu.messagePopup.gameObject.activeSelf);

		// The no-connection dialog has one button, OK, which closes it.
		menu.popupLayer.CloseCurrent();
		// The earlier popup is closed first, because pressing its buttons left it open.
		menu.ShowNoConnectionDialog();
		Assert.Single(menu.messagePopup.GetComponentsInChildren<PopupButton>());
		Assert.Equal("No internet connection.", menu.messagePopup.messageText.text);
		Press(menu, 0);
		Assert.Null(menu.popupLayer.CurrentPanel);
		Assert.False(menu.messagePopup.gameObject.activeSelf);
	}

	[Fact]
	public void ExitQuestionNoClosesOnlyThePopupAndYesQuits()
	{
		MenuSystem menu = OpenMenu();
		MainMenu.ButtonExitPressed();
		Assert.Same(menu.messagePopup, menu.popupLayer.CurrentPanel);

		// Index 1 is No: one step later the popup layer is empty and the main menu stays current
		// and active.
		Press(menu, 1);
		Player.Step();
		Assert.Null(menu.popupLayer.CurrentPanel);
		Assert.Same(MainMenu, menu.guiLayer.CurrentPanel);
		Assert.True(MainMenu.gameObject.activeSelf);
		Assert.False(Player.QuitRequested);

		MainMenu.ButtonExitPressed();
		// Index 0 is Yes; QuitRequested is set without running a frame.
		Press(menu, 0);
		Assert.True(Player.QuitRequested);
	}

	// The program's start: the start screen loads the settings from the server and hands over to the menu.
	private static MenuSystem StartFromStartScreen()
	{
		// Reset again even though the caller has just run NewStart, so scene 0 finds a new
		// program's statics. Each RunUntil result is asserted, so a start that stalls fails the
		// test.
		TestGame.ResetStartupState();
		Player.LoadScene(0);
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60));
		UnityEngine.Object.FindObjectOfType<DebugCanvas>().TouchToStart();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2 && MainMenu.gameObject.activeSelf, 8));
		return MenuController.Instance.MenuSystem;
	}

	[Fact]
	public void MainMenuShowsTheDailyStateAndFollowsTheServer()
	{
		// A new save with the tutorial ahead, and no server: no time, no new ad, no switch.
		ConfigServer.Stop();
		// With the server stopped and these flags forced false, the menu gets no time, no new ad
		// and no switch.
		Server_Miririo.isOnlineTime = Server_Miririo.isADUpdata = false;
		OpenMenu();
		Assert.True(MainMenu.logoSpawner.GetChild(0).gameObject.activeSelf);
		Assert.Equal("0%", MainMenu.dailyPercentText.text);
		Assert.Matches(@"^\d\d:\d\d:\d\d$", MainMenu.dailyCountdownText.text);
		Assert.False(MainMenu.dailyChallangeButton.interactable);
		Assert.Equal(0.5f, MainMenu.dailyChallangeButton.alpha);
		Assert.False(MainMenu.offwallbutton.activeSelf);
		Assert.False(MainMenu.plashAnimation.GetComponent<Animator>().enabled);

		// The tutorial done and a start through the server: its time, the new ads and the switch on.
		SaveManager.Instance.RegisterTutorialCompleted();
		// The restart reuses the data folder, so the completed tutorial saved just above survives
		// it.
		NewStart();
		StartFromStartScreen();
		Assert.True(MainMenu.dailyChallangeButton.interactable);
		Assert.Equal(1f, MainMenu.dailyChallangeButton.alpha);
		Assert.True(MainMenu.plashAnimation.GetComponent<Animator>().enabled);
		// The offer-wall button appears some frames after the menu opens, so its check polls
		// instead of asserting at once.
		Assert.True(Player.RunUntil(() => MainMenu.offwallbutton.activeSelf, 5));

		// Escape goes to the SDK's exit dialog, which quits.
		Player.KeyPress(KeyCode.Escape);
		Player.Step();
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void NewsShowsTheFirstAdImageAndOfflineTheNoConnectionDialog()
	{
		MenuSystem menu = OpenMenu();
		MainMenu.PushNewsButton();
		Assert.Equal("No internet connection.", menu.messagePopup.messageText.text);
		Press(menu, 0);

		// Restarted so the second half comes in online through the start screen, while the first
		// half had only opened the menu directly.
		NewStart();
		menu = StartFromStartScreen();
		MainMenu.PushNewsButton();
		day news = Assert.IsType<day>(menu.popupLayer.CurrentPanel);
		Assert.NotNull(news.adplane.renderer.material.mainTexture);
		Assert.False(MainMenu.plashAnimation.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void OfferWallLocksTheMenuUntilItCloses()
	{
		MenuSystem menu = OpenMenu();
		MenuPanel levelSelect = MenuController.Instance.levelSelectPanel;
		// Forced online, so the offer wall opens without going through the start screen.
		Server_Miririo.IsOnline = true;
		MainMenu.ButtonOfferWall();
		Assert.True(MainMenuGui.isshowad);
		MainMenu.ButtonOpenScreen(levelSelect);
		Assert.Same(MainMenu, menu.guiLayer.CurrentPanel);

		// The SDK reports the wall closed.
		Assert.True(Player.RunUntil(() => !MainMenuGui.isshowad && !MainMenuGui.isButtonOfferWall, 5));
		// After the wall reports closed and both flags are false, the same button now switches
		// panels.
		MainMenu.ButtonOpenScreen(levelSelect);
		Assert.Same(levelSelect, menu.guiLayer.CurrentPanel);
	}

	[Fact]
	public void VoicemakerInfoPagesThrough()
	{
		MenuSystem menu = OpenMenu();
		VoicemakerInfoPopup info = menu.popupLayer.GetComponentInChildren<VoicemakerInfoPopup>(true);
		MainMenu.ButtonOpenPopup(info);
		Assert.Equal("1/3", info.pageNumber.text);
		Assert.False(info.previousButton.gameObject.activeSelf);

		info.ButtonNextPage();
		info.ButtonNextPage();
		Assert.Equal("3/3", info.pageNumber.text);
		Assert.True(info.pages[2].gameObject.activeSelf);
		Assert.False(info.nextButton.gameObject.activeSelf);

		info.ButtonPreviousPage();
		Assert.Equal("2/3", info.pageNumber.text);
		Assert.True(info.previousButton.gameObject.activeSelf && info.nextButton.gameObject.activeSelf);
	}

	// Signs in through the Google Play button and answers yes to the auto-sync question.
	private static void SignInAndSync(MenuSystem menu)
	{
		// When not signed in, the button starts a sign-in, which ends in the auto-sync question;
		// button 0 answers yes, and the success indicator marks the finished sync.
		MainMenu.ButtonGooglePlayPressed();
		Assert.True(Player.RunUntil(() => menu.popupLayer.CurrentPanel == menu.messagePopup, 5));
		Press(menu, 0);
		Assert.True(Player.RunUntil(() => MainMenu.cloudSaveIndicator.success.activeSelf, 5));
	}

	[Fact]
	public void SignedInGooglePlayFoldsOutAchievementsLeaderboardsAndLogOut()
	{
		MenuSystem menu = OpenMenu();
		GamePlatform platform = PluginManager.Instance.GamePlatform;
		// Logging out first makes the first press below sign in rather than fold out the
		// sub-buttons.
		platform.Logout();
		SignInAndSync(menu);

		MainMenu.ButtonGooglePlayPressed();
		Assert.True(MainMenu.subbuttons.IsOpened);
		Assert.All(MainMenu.subbuttons.buttons, button => Assert.True(button.activeSelf));
		MainMenu.ButtonAchievementsPressed();
		// Pressing an entry folds the sub-buttons back in.
		Assert.False(MainMenu.subbuttons.buttons[0].activeSelf);
		Assert.True(Player.RunUntil(() => Player.Log.Exists(line => line.StartsWith("EditorPlatform: achievements")), 5));
		MainMenu.ButtonLeaderboardPressed();
		Assert.True(Player.RunUntil(() => Player.Log.Contains("EditorPlatform: leaderboards AllTime"), 5));
		MainMenu.ButtonLogoutPressed();
		Assert.False(platform.IsSignedIn());
	}

	[Fact]
	public void CloudSyncKeepsTheFresherSave()
	{
		MenuSystem menu = OpenMenu();
		// Finishing stage 0 of pack 0 with 100 points makes the local save the fresher one.
		SaveManager.Instance.RegisterLevelResult(0, 0, true, 100, new List<Position>(), 0);
		SignInAndSync(menu);
		// The local save was fresher: it went to the cloud and stays.
		Assert.True(File.Exists(Path.Combine(dataPath, "cloud", "save")));
		Assert.True(SaveManager.Instance.GetLevelProgress(0, 0).finished);

		// A new phone: no local save, so the cloud copy is the fresher one and replaces it.
		NewStart();
		// Only the local save folder is deleted; the cloud folder written by the first sync stays.
		Directory.Delete(Path.Combine(dataPath, "files"), true);
		menu = OpenMenu();
		Assert.False(SaveManager.Instance.GetLevelProgress(0, 0).finished);
		SignInAndSync(menu);
		Assert.True(SaveManager.Instance.GetLevelProgress(0, 0).finished);
		// The 100 points come from the result registered before the first sync.
		Assert.Equal(100, SaveManager.Instance.GetLevelProgress(0, 0).pointsCollected);
	}
}
