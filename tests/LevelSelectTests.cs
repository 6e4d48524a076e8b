/*
 * Drives the level select panel of the menu scene on a fresh host for each test. Each test seeds
 * the save through SaveManager, opens the panel, presses its buttons or its popups' buttons
 * directly, and then reads texts, lock images and the popup layer. The helpers advance engine time
 * so panels and buttons settle before the assertions. Coin amounts are read back through
 * coinpl.SwitchToReallyNumber, because the save does not hold them as plain numbers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level select and the level packs, in scene 2 as SceneLoader loads it.
public class LevelSelectTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a new empty data folder with
	/// the menu already loaded. The ad flag is cleared before the scene loads, and several tests
	/// assert that no popup is up after the panel opens.
	/// </summary>
	public LevelSelectTests()
	{
		TestGame.NewStart();
		MainMenuGui.isshowad = false;
		StartMenu();
	}

	static void StartMenu(Hashtable data = null)
	{
		SceneLoader.LoadLevel(2, data);
		// Two seconds of engine time let the scene finish loading before a test reads
		// MenuController.
		Player.Run(2f);
	}

	static MenuSystem Menu { get { return MenuController.Instance.MenuSystem; } }

	static LevelSelectGui Open()
	{
		LevelSelectGui gui = (LevelSelectGui)MenuController.Instance.levelSelectPanel;
		Menu.guiLayer.OpenPanel(gui);
		// Half a second of engine time lets the panel open before its texts and buttons are read.
		Player.Run(0.5f);
		return gui;
	}

	static int Coins { get { return coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()); } }

	static List<LevelButton> Buttons(LevelSelectGui gui)
	{
		// Buttons of a pack left behind are gone by the next frame.
		Player.Step();
		return new List<LevelButton>(gui.levelGrid.GetComponentsInChildren<LevelButton>());
	}

	/// <summary>
	/// The as cast yields null both when no popup is up and when a popup of another type is
	/// current, so Assert.Null on a typed call does not prove that the layer is empty.
	/// </summary>
	static T Popup<T>() where T : MenuPanel
	{
		return Menu.popupLayer.CurrentPanel as T;
	}

	[Fact]
	public void NewSaveOpensPackZeroWithOnlyItsFirstStage()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage(1200);
		LevelSelectGui gui = Open();
		Assert.Equal("Stage pack 1", gui.levelPackNameText.text);
		Assert.Equal("0", gui.starsText.text);
		// The coin text puts a space before each digit, the same form coinpl.translate gives for
		// 205 in the save tests.
		Assert.Equal(" 1 2 0 0", gui.coinsText.text);
		Assert.Equal("Blob", gui.characterSelectionButtonText.text);

		List<LevelButton> buttons = Buttons(gui);
		Assert.Equal(Database.Instance.levelPacks[0].levelResources.Length, buttons.Count);
		Assert.False(buttons[0].lockImage.gameObject.activeSelf);
		Assert.All(buttons.GetRange(1, buttons.Count - 1), b => Assert.True(b.lockImage.gameObject.activeSelf));
		Assert.Null(Popup<MenuPanel>());

		// Pack 1 needs stars that this save lacks, so moving on shows the locked popup with 0 of
		// the required stars.
		gui.ButtonNextLevelPack();
		PackLockedPopup locked = Popup<PackLockedPopup>();
		int needed = ConfigDatabase.Instance.progressConfig.levelpackRequirements[1];
		Assert.Equal("0/" + needed, locked.starsText.text);
		Assert.StartsWith("Collect " + needed + " more stars", locked.message.text);
	}

	[Fact]
	public void OpensOnTheStagesPackAndPastTheLastShowsComingSoon()
	{
		// Buying pack index 1 first keeps the locked popup away when the menu opens on that pack's
		// stage.
		SaveManager.Instance.PurchaseLevelPack(1);
		Hashtable data = new Hashtable();
		data[MenuController.LevelToSelectData] = new StageData("pack2_stage1", 1, 0);
		StartMenu(data);
		LevelSelectGui gui = (LevelSelectGui)Menu.guiLayer.CurrentPanel;
		Assert.Equal("Stage pack 2", gui.levelPackNameText.text);
		Assert.Null(Popup<MenuPanel>());

		gui.ButtonPreviousLevelPack();
		Assert.Equal("Stage pack 1", gui.levelPackNameText.text);
		Assert.False(gui.previousButton.activeSelf);

		int packs = Database.Instance.levelPacks.Length;
		for (int i = 0; i < packs; i++)
		{
			// Starting on the first pack, the first packs minus one presses reach the last pack,
			// and the final press goes past it.
			gui.ButtonNextLevelPack();
		}
		Assert.Equal("Stage pack " + packs, gui.levelPackNameText.text);
		ComingSoonPopup comingSoon = Popup<ComingSoonPopup>();
		// The name stays on the last pack, and the coming-soon popup shows the requirement one
		// entry after the last pack's.
		Assert.Equal("0/" + ConfigDatabase.Instance.progressConfig.levelpackRequirements[packs], comingSoon.starsText.text);
	}

	[Fact]
	public void ALevelButtonPlaysItsStageAndTheTutorialButtonTheFirstSection()
	{
		// Finishing stage 0 of pack 0 unlocks stage 1, so the second button can start its stage.
		SaveManager.Instance.RegisterLevelResult(0, 0, true, 1, new List<Position>(), 0);
		LevelSelectGui gui = Open();
		Buttons(gui)[1].GetComponent<Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 4, 2));
		StageData stage = GameController.Instance.stageData;
		Assert.Equal(Database.Instance.levelPacks[0].levelResources[1], stage.levelResource);
		Assert.Equal(0, stage.levelPackNumber);
		Assert.Equal(1, stage.levelNumber);

		StartMenu();
		Open().ButtonTutorialClicked();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 4, 2));
		Assert.Null(GameController.Instance.stageData);
		Assert.Equal(ConfigDatabase.Instance.tutorialConfig.firstTutorial, GameController.Instance.tutorialData.sectionNumber);
	}

	[Fact]
	public void StarsFromSavedPointsUnlockTheNextPack()
	{
		int needed = ConfigDatabase.Instance.progressConfig.levelpackRequirements[1];
		int hard = ConfigDatabase.Instance.pointsConfig.hardPoints;
		// Registers stages until three stars per stage reach the requirement. With 6 needed,
		// stages 0 and 1 run; with 7 needed, stages 0 to 2 run.
		for (int stage = 0; stage * 3 < needed; stage++)
		{
			SaveManager.Instance.RegisterLevelResult(0, stage, true, hard, new List<Position>(), 0);
		}

		LevelSelectGui gui = Open();
		Assert.Equal(SaveManager.Instance.GetTotalCollectedStars().ToString(), gui.starsText.text);
		Assert.All(Buttons(gui)[0].starsActiveImage, star => Assert.True(star.gameObject.activeSelf));

		gui.ButtonNextLevelPack();
		Assert.Null(Popup<PackLockedPopup>());
		Assert.False(Buttons(gui)[0].lockImage.gameObject.activeSelf);
	}

	[Fact]
	public void UnlockEarlyWithoutEnoughCoinsShowsTheShortfall()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage(1200);
		Open().ButtonNextLevelPack();

		Popup<PackLockedPopup>().ButtonUnlockEarly();
		// Unlocking early costs 5000 coins here: 5000 minus the 1200 held leaves the 3800 shown,
		// and nothing is taken or unlocked.
		Assert.Equal("3800", Popup<NotEnoughCoinsPopup>().differenceText.text);
		Assert.Equal(1200, Coins);
		Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
	}

	[Fact]
	public void UnlockEarlyTakesTheCoinsAndOnlyAPaidPurchaseUnlocks()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage(11000);
		LevelSelectGui gui = Open();
		gui.ButtonNextLevelPack();
		PackLockedPopup locked = Popup<PackLockedPopup>();

		// The billing stand-in answers unpaid: the coins are gone and the failure shows.
		locked.ButtonUnlockEarly();
		// The 5000 coins come off 11000 and leave 6000, even though the purchase is then answered
		// unpaid.
		Assert.Equal(6000, Coins);
		Assert.Equal("The purchase failed.", Menu.messagePopup.messageText.text);
		Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
		Menu.popupLayer.CloseCurrent();

		// NewStart sets this flag back to false, so only this test's purchase is answered paid.
		// The second try takes another 5000 and leaves 1000.
		MockMicrotransactions.PayNextPurchase = true;
		locked.ButtonUnlockEarly();
		Assert.Equal(1000, Coins);
		Assert.True(SaveManager.Instance.IsLevelPackUnlocked(1));
		// On success, the unlocked popup becomes current and the locked popup hides itself.
		Assert.Same(locked.packUnlockedPopup, Popup<PackUnlockedPopup>());
		Assert.True(locked.packUnlockedPopup.gameObject.activeSelf);
		Assert.Equal("Stage pack 2", locked.packUnlockedPopup.packNameText.text);
		Assert.False(locked.gameObject.activeSelf);
		Assert.False(Buttons(gui)[0].lockImage.gameObject.activeSelf);
	}
}
