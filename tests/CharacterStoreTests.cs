/*
 * Each test loads the menu scene, opens a panel on the menu's GUI layer, calls its button handlers
 * directly and runs frames through Player before checking coins, owned characters and popup texts.
 * The constructor resets the game and the static flags these tests read, because statics carry
 * over from test to test and AssemblyInfo runs the tests one at a time. Dialogs are read as the
 * popup layer's current panel, so a dialog left open would answer the next check.
 */
using System;
using JavaStandIns;
using UnityEngine;
using Xunit;

// Character select, the slot machine and the store, in scene 2 as SceneLoader loads it.
public class CharacterStoreTests
{
	public CharacterStoreTests()
	{
		TestGame.NewStart();
		TestGame.ResetStartupState();
		MainMenuGui.isshowad = false;
		ChannelSdk.LastMessage = null;
	}

	/// <summary>
	/// Scene 2 is loaded directly, without the start screen, and two seconds of frames let the menu
	/// build its panels before a test looks them up.
	/// </summary>
	static void StartMenu()
	{
		SceneLoader.LoadLevel(2);
		Player.Run(2f);
	}

	static MenuSystem Menu { get { return MenuController.Instance.MenuSystem; } }

	/// <summary>
	/// The true argument finds the panel even while its object is inactive; half a second of frames
	/// lets it open before the test reads it.
	/// </summary>
	static T Open<T>() where T : MenuPanel
	{
		T panel = Menu.guiLayer.GetComponentInChildren<T>(true);
		Menu.guiLayer.OpenPanel(panel);
		Player.Run(0.5f);
		return panel;
	}

	/// <summary>
	/// Tests compare plain counts such as 50 or 1500, so the saved total goes through
	/// coinpl.SwitchToReallyNumber first.
	/// </summary>
	static int Coins { get { return coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()); } }

	static T Popup<T>() where T : MenuPanel
	{
		return Menu.popupLayer.CurrentPanel as T;
	}

	static string Message()
	{
		Assert.True(Player.RunUntil(() => Popup<MessagePopup>() != null, 5f));
		return Menu.messagePopup.messageText.text;
	}

	/// <summary>
	/// Dragging toward x 0 shows the next character (Blob, then Cat, then Frog) and dragging toward
	/// x 720 shows the one before (Blob to Egg); a second of frames passes before the name is read.
	/// </summary>
	static void Swipe(CharacterSelectGui gui, float toX)
	{
		Player.Drag(new Vector2(360, 640), new Vector2(toX, 640), gui.scrollRectSnapComponent.gameObject);
		Player.Run(1f);
	}

	static StoreItem Item(StoreGui store, Products product)
	{
		// Null when the store lists no item for the product, which these tests read as the product
		// being owned.
		return Array.Find(store.GetComponentsInChildren<StoreItem>(), i => i.productToBuy == product);
	}

	[Fact]
	public void BuyingACharacterNeedsItsPriceInCoins()
	{
		StartMenu();
		// Worked: 150 coins less the Cat's price leaves 50, so the Cat costs 100; the Frog then
		// shows a shortfall of 50, a price of 100 against the 50 left.
		SaveManager.Instance.AddCoinsOutsideOfStage(150);
		CharacterSelectGui gui = Open<CharacterSelectGui>();
		Player.Run(4f);
		Assert.Equal("Blob", gui.characterNameText.text);

		Swipe(gui, 0);
		Assert.Equal("Cat", gui.characterNameText.text);
		Assert.Equal("Buy", gui.buyButtonText.text);
		Assert.Equal("" + CharacterSelectGui.priceofcharacter[2], gui.characterPriceText.text);
		gui.BuySelectedCharacter();
		Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.Cat));
		Assert.Equal(CharacterId.Cat, SaveManager.Instance.GetUsedCharacter());
		Assert.Equal(50, Coins);

		Player.Run(2f);
		Swipe(gui, 0);
		Assert.Equal("Frog", gui.characterNameText.text);
		gui.BuySelectedCharacter();
		Assert.Equal("50", Popup<NotEnoughCoinsPopup>().differenceText.text);
		Assert.False(SaveManager.Instance.HasOwnedCharacter(CharacterId.Frog));
		Assert.Equal(50, Coins);
	}

	[Fact]
	public void ChoosingAnOwnedCharacterUsesItAndOwningAllCollectsThem()
	{
		StartMenu();
		// Everything but Egg is owned before the screen opens and the achievement is still
		// missing, so it is the Egg action that completes the collection.
		foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters())
		{
			if (entry.id != CharacterId.Egg) SaveManager.Instance.AddOwnedCharacter(entry.id);
		}
		CharacterSelectGui gui = Open<CharacterSelectGui>();
		Player.Run(4f);
		Assert.DoesNotContain("Achievement Unlocked: Collect 'em all!", Player.Log);

		Swipe(gui, 720);
		Assert.Equal("Egg", gui.characterNameText.text);
		gui.BuySelectedCharacter();
		Assert.Contains("Achievement Unlocked: Collect 'em all!", Player.Log);

		Player.Run(2f);
		// From Egg, one swipe goes to Blob and a second to Cat, which is owned, so its button
		// reads Select and pressing it only switches the used character.
		Swipe(gui, 0);
		Swipe(gui, 0);
		Assert.Equal("Cat", gui.characterNameText.text);
		Assert.Equal("Select", gui.buyButtonText.text);
		gui.BuySelectedCharacter();
		Assert.Equal(CharacterId.Cat, SaveManager.Instance.GetUsedCharacter());
	}

	[Fact]
	public void ASpinTakesThePriceAndAddsACharacter()
	{
		StartMenu();
		int cost = ConfigDatabase.Instance.slotmachineConfig.characterCost;
		// One spin's cost plus 20, so the spin leaves exactly 20 and the next spin is short by the
		// cost minus 20.
		SaveManager.Instance.AddCoinsOutsideOfStage(cost + 20);
		Server_Miririo.IsOnline = true;
		SaveManager.Instance.AddOwnedCharacter(CharacterId.Cat);
		// The server's switch list picks the fourth character not owned yet, the Egg aside.
		for (int i = 0; i < 40; i++)
		{
			Server_Miririo.Online_GameSetting_List[1, i] = "3";
		}
		SlotmachineGui gui = Open<SlotmachineGui>();
		int owned = SaveManager.Instance.GetAllOwnedCharacters().Count;

		gui.ButtonSpinPressed();
		Assert.Equal(20, Coins);
		Assert.Equal(owned + 1, SaveManager.Instance.GetAllOwnedCharacters().Count);
		Assert.Equal(CharacterId.Pumpkin, SaveManager.Instance.GetUsedCharacter());
		// The won character's name appears between 2.9 and 3.1 seconds after the spin.
		Player.Run(2.9f);
		Assert.Equal("", gui.machine.nameText.text);
		Player.Run(0.2f);
		Assert.Equal("Pumpkin", gui.machine.nameText.text);

		// Back at rest the machine tells the coins missing for the next spin.
		Player.Run(5.5f);
		Assert.Equal("You need " + (cost - 20) + " more coins", gui.machine.infoText.text);
		gui.ButtonSpinPressed();
		Assert.Equal("" + (cost - 20), Popup<NotEnoughCoinsPopup>().differenceText.text);
	}

	[Fact]
	public void AnOfflineSpinShowsTheNoConnectionDialog()
	{
		StartMenu();
		SaveManager.Instance.AddCoinsOutsideOfStage(500);
		// Scene 2 loaded without the start screen: the server never came online.
		SlotmachineGui gui = Open<SlotmachineGui>();
		gui.ButtonSpinPressed();
		Assert.Equal("No internet connection.", Message());
		Assert.Equal(500, Coins);
	}

	[Fact]
	public void TheStoreShowsCoinsPricesAndOnlyTheItemsNotOwned()
	{
		StartMenu();
		SaveManager.Instance.AddCoinsOutsideOfStage(250);
		// Owning pack index 1 hides the UnlockPack2 item, the product that unlocks that index in
		// the paid purchase test, and the remove-ads bonus hides RemoveAds.
		SaveManager.Instance.PurchaseLevelPack(1);
		SaveManager.Instance.SetBonusRemoveAdsGiven(true);
		StoreGui store = Open<StoreGui>();

		// Worked: 250 coins show as each digit preceded by a space, " 2 5 0".
		Assert.Equal(" 2 5 0", store.coinsText.text);
		Assert.Null(Item(store, Products.UnlockPack2));
		Assert.Null(Item(store, Products.RemoveAds));
		Assert.NotNull(Item(store, Products.UnlockPack3));
		Assert.Equal("3元", Item(store, Products.SmallCoinPack300).priceText.text);
		// The medium pack's price is only checked after 1.5 seconds of frames, while the small
		// pack's text is there at once.
		Player.Run(1.5f);
		Assert.Equal("¥12.00", Item(store, Products.MediumCoinPack).priceText.text);
	}

	[Fact]
	public void UnpaidPurchasesChangeNothingAndShowTheFailure()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		store.PurchaseItem(Products.MediumCoinPack);
		Assert.Equal("The purchase failed.\nPayment not completed: MediumCoinPack unpaid", Message());

		// The channel SDK's coin pack, through Plugin_Miririo.Buy, with the server online.
		Server_Miririo.IsOnline = true;
		Item(store, Products.SmallCoinPack).ButtonBuyPressed500();
		Player.Step();
		Assert.Equal("兑换失败", ChannelSdk.LastMessage);
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void PaidPurchasesGiveWhatTheStoreSwitchSays()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		MockMicrotransactions.PayNextPurchase = true;
		store.PurchaseItem(Products.MediumCoinPack);
		Message();
		int medium = ConfigDatabase.Instance.storeCoinsConfig.mediumCoins;
		Assert.Equal(medium, Coins);

		ChannelSdk.PayNext = true;
		Item(store, Products.SmallCoinPack).ButtonBuyPressed1500();
		Player.Run(0.5f);
		Assert.Equal(medium + 1500, Coins);

		MockMicrotransactions.PayNextPurchase = true;
		store.PurchaseItem(Products.UnlockPack2);
		Assert.True(Player.RunUntil(() => Popup<PackUnlockedPopup>() != null, 5f));
		Assert.True(SaveManager.Instance.IsLevelPackUnlocked(1));
		Player.Step();
		Assert.Null(Item(store, Products.UnlockPack2));
	}

	[Fact]
	public void AValidGiftCodeAddsItsReward()
	{
		// The start screen loads the settings the gift code needs and brings the server online.
		Player.LoadScene(0);
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60));
		UnityEngine.Object.FindObjectOfType<DebugCanvas>().TouchToStart();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2, 5));
		Player.Run(3f);
		StoreGui store = Open<StoreGui>();
		// With the gift code this test has not changed, the first item's exchange gives 100 coins;
		// with an unknown code the total stays at 100.
		store.GetComponentInChildren<StoreItem>().Exchange();
		Assert.Equal("You got 100 coins!", Message());
		Assert.Equal(100, Coins);

		ChannelSdk.GiftCode = "NOSUCHCODE";
		store.GetComponentInChildren<StoreItem>().Exchange();
		Assert.True(Player.RunUntil(() => ChannelSdk.LastMessage == "兑换失败", 5f));
		Assert.Equal(100, Coins);
	}

	[Fact]
	public void OfflineTheStoreShowsTheNoConnectionDialog()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		// What InternetChecker asks can no longer be reached; the server never came online.
		Player.HostMap["config.example"] = "127.0.0.1:1";
		store.GetComponentInChildren<StoreItem>().Exchange();
		Assert.Equal("No internet connection.", Message());
		// Closing the dialog makes the next Message call wait for a new popup instead of reading
		// this one.
		Menu.popupLayer.CloseCurrent();

		MockMicrotransactions.PayNextPurchase = true;
		store.PurchaseItem(Products.MediumCoinPack);
		Assert.Equal("No internet connection.", Message());
		Menu.popupLayer.CloseCurrent();

		store.ButtonOfferWall();
		Assert.Equal("No internet connection.", Message());
		Assert.Equal(0, Coins);
		Assert.DoesNotContain("Supersonic: offer wall shown", Player.Log);
	}

	[Fact]
	public void TheOfferWallOpensThroughTheAdvertManager()
	{
		StartMenu();
		StoreGui store = Open<StoreGui>();
		store.ButtonOfferWall();
		Assert.True(Player.RunUntil(() => Player.Log.Contains("Supersonic: offer wall shown"), 5f));
	}
}
