using System;
using System.Collections.Generic;
using System.IO;
using JavaStandIns;
using StubServer;
using UnityEngine;
using Xunit;

// Issues 6-8: level select and level packs, character select and the slot machine, the store; in
// scene 2 as SceneLoader loads it.
public class ShopTests
{
	public ShopTests()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "shoptests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Player.Reset();
		Player.PersistentDataPath = dataPath;
		int port = ConfigServer.Start();
		Player.HostMap["config.example"] = "127.0.0.1:" + port;
		Player.HostMap["203.0.113.15"] = "127.0.0.1:" + port;
		Scenes.RegisterAll();
		MainMenuGui.isshowad = false;
		MockMicrotransactions.PayNextPurchase = false;
		ChannelSdk.PayNext = false;
		ChannelSdk.GiftCode = "WELCOME100";
		ChannelSdk.LastMessage = null;
		Server_Miririo.IsOnline = false;
		Plugin_Miririo.OnceSuccessful = Plugin_Miririo.OnceFailed = Plugin_Miririo.OneExchange = false;
	}

	static void StartMenu()
	{
		SceneLoader.LoadLevel(2);
		Player.Run(2f);
	}

	// The way the program starts: the start screen (with the server's and the plugin's static state
	// of a new program) brings the server online and hands over to the menu.
	static void StartFromStartScreen()
	{
		Server_Miririo.ServerProgress = 0;
		Server_Miririo.ADcount = 0;
		Server_Miririo.IsOnline = false;
		Server_Miririo.LoadFailed = false;
		Server_Miririo.IsServerGoing = false;
		Server_Miririo.IsSDKChannel = false;
		Server_Miririo.versioncode = "-1";
		Server_Miririo.Unityaccesstoken = string.Empty;
		Server_Miririo.reward_num = "-1";
		Server_Miririo.AdLocation.Clear();
		Server_Miririo.Online_Swtich_List.Clear();
		Server_Miririo.Online_All_Swtich_List.Clear();
		Server_Miririo.Pid_List.Clear();
		Server_Miririo.Pricefloat_List.Clear();
		Server_Miririo.Des_List.Clear();
		Plugin_Miririo.SaveAppMD5 = string.Empty;
		Plugin_Miririo.OnceFailed = false;
		Plugin_Miririo.OnceSuccessful = false;
		Plugin_Miririo.OneExchange = false;
		DebugCanvas.tencentbuttonlock = true;
		Player.LoadScene(0);
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60));
		UnityEngine.Object.FindObjectOfType<DebugCanvas>().TouchToStart();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2, 5));
		Player.Run(3f);
	}

	static MenuSystem Menu { get { return MenuController.Instance.MenuSystem; } }

	static T Open<T>() where T : MenuPanel
	{
		T panel = Menu.guiLayer.GetComponentInChildren<T>(true);
		Menu.guiLayer.OpenPanel(panel);
		Player.Run(0.5f);
		return panel;
	}

	static int Coins { get { return coinpl.SwtichToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()); } }

	static List<LevelButton> Buttons(LevelSelectGui gui)
	{
		// Buttons of a pack left behind are gone by the next frame.
		Player.Step();
		return new List<LevelButton>(gui.levelGrid.GetComponentsInChildren<LevelButton>());
	}

	static T Popup<T>() where T : MenuPanel
	{
		return Menu.popupLayer.CurrentPanel as T;
	}

	[Fact]
	public void NewSaveOpensPackZeroWithOnlyItsFirstStage()
	{
		StartMenu();
		LevelSelectGui gui = Open<LevelSelectGui>();

		List<LevelButton> buttons = Buttons(gui);
		Assert.Equal(Database.Instance.levelPacks[0].levelResources.Length, buttons.Count);
		Assert.False(buttons[0].lockImage.gameObject.activeSelf);
		Assert.All(buttons.GetRange(1, buttons.Count - 1), b => Assert.True(b.lockImage.gameObject.activeSelf));
		Assert.Null(Popup<MenuPanel>());

		gui.ButtonNextLevelPack();
		Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
		PackLockedPopup locked = Popup<PackLockedPopup>();
		Assert.NotNull(locked);
		int needed = ConfigDatabase.Instance.progressConfig.levelpackRequirements[1];
		Assert.Equal("0/" + needed, locked.starsText.text);
	}

	[Fact]
	public void StarsFromSavedPointsUnlockTheNextPack()
	{
		StartMenu();
		int needed = ConfigDatabase.Instance.progressConfig.levelpackRequirements[1];
		int hard = ConfigDatabase.Instance.pointsConfig.hardPoints;
		for (int stage = 0; stage * 3 < needed; stage++)
		{
			SaveManager.Instance.RegisterLevelResult(0, stage, true, hard, new List<Position>(), 0);
		}

		LevelSelectGui gui = Open<LevelSelectGui>();
		Assert.Equal(SaveManager.Instance.GetTotalCollectedStars().ToString(), gui.starsText.text);
		Assert.All(Buttons(gui)[0].starsActiveImage, star => Assert.True(star.gameObject.activeSelf));

		gui.ButtonNextLevelPack();
		Assert.Null(Popup<PackLockedPopup>());
		Assert.False(Buttons(gui)[0].lockImage.gameObject.activeSelf);
		Assert.Equal("Stage pack 2", gui.levelPackNameText.text);
	}

	[Fact]
	public void UnlockEarlyWithoutEnoughCoinsShowsTheShortfall()
	{
		StartMenu();
		SaveManager.Instance.AddCoinsOutsideOfStage(1200);
		LevelSelectGui gui = Open<LevelSelectGui>();
		gui.ButtonNextLevelPack();

		Popup<PackLockedPopup>().ButtonUnlockEarly();
		NotEnoughCoinsPopup popup = Popup<NotEnoughCoinsPopup>();
		Assert.NotNull(popup);
		Assert.Equal("3800", popup.differenceText.text);
		Assert.Equal(1200, Coins);
		Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
	}

	[Fact]
	public void PaidEarlyUnlockTakesTheCoinsAndUnlocksThePack()
	{
		StartMenu();
		SaveManager.Instance.AddCoinsOutsideOfStage(6000);
		LevelSelectGui gui = Open<LevelSelectGui>();
		gui.ButtonNextLevelPack();
		MockMicrotransactions.PayNextPurchase = true;

		PackLockedPopup locked = Popup<PackLockedPopup>();
		locked.ButtonUnlockEarly();
		Assert.Equal(1000, Coins);
		Assert.True(SaveManager.Instance.IsLevelPackUnlocked(1));
		Assert.Equal("Stage pack 2", locked.packUnlockedPopup.packNameText.text);
		Assert.True(locked.packUnlockedPopup.gameObject.activeSelf);
		Assert.False(locked.gameObject.activeSelf);
		Assert.False(Buttons(gui)[0].lockImage.gameObject.activeSelf);
	}

	static void SwipeLeft(CharacterSelectGui gui)
	{
		Player.Drag(new Vector2(600, 640), new Vector2(100, 640), gui.scrollRectSnapComponent.gameObject);
		Player.Run(1f);
	}

	[Fact]
	public void BuyingACharacterNeedsItsPriceInCoins()
	{
		StartMenu();
		SaveManager.Instance.AddCoinsOutsideOfStage(150);
		CharacterSelectGui gui = Open<CharacterSelectGui>();
		Player.Run(4f);
		Assert.Equal("Blob", gui.characterNameText.text);

		SwipeLeft(gui);
		Assert.Equal("Cat", gui.characterNameText.text);
		Assert.Equal("Buy", gui.buyButtonText.text);
		gui.BuySelectedCharacter();
		Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.Cat));
		Assert.Equal(CharacterId.Cat, SaveManager.Instance.GetUsedCharacter());
		Assert.Equal(50, Coins);

		Player.Run(2f);
		SwipeLeft(gui);
		Assert.Equal("Frog", gui.characterNameText.text);
		gui.BuySelectedCharacter();
		Assert.Equal("50", Popup<NotEnoughCoinsPopup>().differenceText.text);
		Assert.False(SaveManager.Instance.HasOwnedCharacter(CharacterId.Frog));
		Assert.Equal(50, Coins);
	}

	[Fact]
	public void ASpinTakesThePriceAndAddsACharacter()
	{
		StartMenu();
		int cost = ConfigDatabase.Instance.slotmachineConfig.characterCost;
		SaveManager.Instance.AddCoinsOutsideOfStage(cost + 20);
		Server_Miririo.IsOnline = true;
		// The server's switch list picks the sixth character that is not the Egg.
		for (int i = 0; i < 40; i++)
		{
			Server_Miririo.Online_GameSetting_List[1, i] = "5";
		}
		SlotmachineGui gui = Open<SlotmachineGui>();
		int owned = SaveManager.Instance.GetAllOwnedCharacters().Count;

		gui.ButtonSpinPressed();
		Assert.Equal(20, Coins);
		Assert.Equal(owned + 1, SaveManager.Instance.GetAllOwnedCharacters().Count);
		Assert.Equal(CharacterId.Pumpkin, SaveManager.Instance.GetUsedCharacter());
		Player.Run(3.5f);
		Assert.Equal("Pumpkin", gui.machine.nameText.text);

		Player.Run(3f);
		gui.ButtonSpinPressed();
		Assert.Equal("" + (cost - 20), Popup<NotEnoughCoinsPopup>().differenceText.text);
	}

	[Fact]
	public void UnpaidPurchaseChangesNothingAndShowsTheFailure()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		store.PurchaseItem(Products.MediumCoinPack);
		Player.RunUntil(() => Popup<MessagePopup>() != null, 5f);

		Assert.Contains("unpaid", Menu.messagePopup.messageText.text);
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void PaidCoinPacksAddTheirCoins()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		MockMicrotransactions.PayNextPurchase = true;
		store.PurchaseItem(Products.MediumCoinPack);
		Player.RunUntil(() => Popup<MessagePopup>() != null, 5f);
		int medium = ConfigDatabase.Instance.storeCoinsConfig.mediumCoins;
		Assert.Equal(medium, Coins);

		// The channel SDK's pack, paid through Plugin_Miririo.Buy.
		ChannelSdk.PayNext = true;
		store.GetComponentInChildren<StoreItem>().ButtonBuyPressed1500();
		Player.Run(0.5f);
		Assert.Equal(medium + 1500, Coins);
	}

	[Fact]
	public void AValidGiftCodeAddsItsReward()
	{
		StartFromStartScreen();
		Assert.True(Server_Miririo.IsOnline);
		StoreGui store = Open<StoreGui>();
		store.GetComponentInChildren<StoreItem>().Exchange();
		Assert.True(Player.RunUntil(() => Coins == 100, 5f));

		ChannelSdk.GiftCode = "NOSUCHCODE";
		store.GetComponentInChildren<StoreItem>().Exchange();
		Assert.True(Player.RunUntil(() => ChannelSdk.LastMessage == "兑换失败", 5f));
		Assert.Equal(100, Coins);
	}
}
