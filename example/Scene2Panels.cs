/*
 * Builds the shop side of the menu. Four popups go under the popup layer, then the store, slot
 * machine, character select and level select panels go under the gui layer. Each panel receives,
 * through its fields, the popups and panels it opens. ShopPanels collects the results for
 * Scene2Menu. Level button and character card templates are built beside the real content for
 * their owners to clone. Store items come from SceneKit.Prefab, with their two label children
 * looked up by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level select, character select, slot machine and store panels of scene 2 with their
/// popups, as Scene2Menu places them under the menu system's layers.
/// </summary>
public class ShopPanels
{
	/// <summary>
	/// One reference per panel or popup. comingSoon is typed MenuPanel and holds the
	/// ComingSoonPopup.
	/// </summary>
	public LevelSelectGui levelSelect;
	public CharacterSelectGui characterSelect;
	public SlotmachineGui slotmachine;
	public StoreGui store;
	public PackLockedPopup packLocked;
	public PackUnlockedPopup packUnlocked;
	public NotEnoughCoinsPopup notEnoughCoins;
	public MenuPanel comingSoon;
}

public static partial class Scenes
{
	/// <summary>
	/// The order fixes each item's index in storeItems and its prefab path: index 0 loads
	/// StoreItems/SmallCoinPack300.
	/// </summary>
	static readonly Products[] StoreProducts = {
		Products.SmallCoinPack300, Products.SmallCoinPack, Products.MediumCoinPack, Products.LargeCoinPack,
		Products.UnlockPack2, Products.UnlockPack3, Products.RemoveAds, Products.FreeCheckpoints
	};

	/// <summary>
	/// Builds the panels and popups, each inactive, their inspector fields set and pointing at each
	/// other. Panels go under guiLayer, popups under popupLayer.
	/// </summary>
	public static ShopPanels BuildShopPanels(Transform guiLayer, Transform popupLayer)
	{
		// Popups come first, then panels in dependency order. The store is needed by the slot
		// machine, the slot machine by character select, and both the store and character select
		// by level select.
		ShopPanels panels = new ShopPanels();

		// Popups
		NotEnoughCoinsPopup notEnoughCoins = SceneKit.Make<NotEnoughCoinsPopup>("Not Enough Coins Popup", popupLayer);
		// Title texts are fixed and not kept in any field.
		SceneKit.MakeText("Title Text", notEnoughCoins.transform, "金币不足");
		notEnoughCoins.differenceText = SceneKit.MakeText("Difference Text", notEnoughCoins.transform);
		SceneKit.MakeButton("Close Button", notEnoughCoins.transform, "OK", notEnoughCoins.ButtonCloseCurrentPopup);
		panels.notEnoughCoins = notEnoughCoins;

		PackUnlockedPopup packUnlocked = SceneKit.Make<PackUnlockedPopup>("Pack Unlocked Popup", popupLayer);
		packUnlocked.packNameText = SceneKit.MakeText("Pack Name Text", packUnlocked.transform);
		GameObject starsRow = SceneKit.Obj("Stars", packUnlocked.transform);
		packUnlocked.starsText = SceneKit.MakeText("Stars Text", starsRow.transform);
		// starsText is a child of the Stars row listed in hideIfWithoutStars, so deactivating the
		// row takes the count with it.
		packUnlocked.hideIfWithoutStars = new GameObject[] { starsRow };
		SceneKit.MakeButton("Close Button", packUnlocked.transform, "OK", packUnlocked.ButtonCloseCurrentPopup);
		panels.packUnlocked = packUnlocked;

		PackLockedPopup packLocked = SceneKit.Make<PackLockedPopup>("Pack Locked Popup", popupLayer);
		packLocked.message = SceneKit.MakeText("Message Text", packLocked.transform);
		packLocked.starsText = SceneKit.MakeText("Stars Text", packLocked.transform);
		// The locked popup links to the unlocked popup and to the not-enough-coins popup, so both
		// must exist before it.
		packLocked.packUnlockedPopup = packUnlocked;
		packLocked.slotmachineCoinPopup = notEnoughCoins;
		SceneKit.MakeButton("Unlock Early Button", packLocked.transform, "Unlock", packLocked.ButtonUnlockEarly);
		SceneKit.MakeButton("Close Button", packLocked.transform, "Close", packLocked.ButtonCloseCurrentPopup);
		panels.packLocked = packLocked;

		ComingSoonPopup comingSoon = SceneKit.Make<ComingSoonPopup>("Coming Soon Popup", popupLayer);
		SceneKit.MakeText("Title Text", comingSoon.transform, "更多关卡即将推出");
		comingSoon.starsText = SceneKit.MakeText("Stars Text", comingSoon.transform);
		SceneKit.MakeButton("Close Button", comingSoon.transform, "OK", comingSoon.ButtonCloseCurrentPopup);
		panels.comingSoon = comingSoon;

		panels.store = BuildStorePanel(guiLayer, packUnlocked);
		panels.slotmachine = BuildSlotmachinePanel(guiLayer, panels.store, notEnoughCoins);
		panels.characterSelect = BuildCharacterSelectPanel(guiLayer, notEnoughCoins, panels.slotmachine);
		panels.levelSelect = BuildLevelSelectPanel(guiLayer, packLocked, comingSoon, panels.characterSelect, panels.store);

		// All eight are deactivated together, only after every cross reference between them has
		// been set.
		foreach (MenuPanel panel in new MenuPanel[] { notEnoughCoins, packUnlocked, packLocked, comingSoon,
			panels.store, panels.levelSelect, panels.characterSelect, panels.slotmachine })
		{
			panel.gameObject.SetActive(false);
		}
		return panels;
	}

	static LevelSelectGui BuildLevelSelectPanel(Transform guiLayer, PackLockedPopup packLocked, MenuPanel comingSoon,
		CharacterSelectGui characterSelect, StoreGui store)
	{
		LevelSelectGui gui = SceneKit.Make<LevelSelectGui>("Level Select Panel", guiLayer);
		gui.levelPackNameText = SceneKit.MakeText("Level Pack Name Text", gui.transform);
		gui.starsText = SceneKit.MakeText("Stars Text", gui.transform);
		gui.coinsText = SceneKit.MakeText("Coins Text", gui.transform);
		gui.previousButton = SceneKit.MakeButton("Previous Button", gui.transform, "<", gui.ButtonPreviousLevelPack).gameObject;
		gui.nextButton = SceneKit.MakeButton("Next Button", gui.transform, ">", gui.ButtonNextLevelPack).gameObject;
		SceneKit.MakeButton("Tutorial Button", gui.transform, "Tutorial", gui.ButtonTutorialClicked);
		// The Store button calls gui.sendevent before opening the store.
		SceneKit.MakeButton("Store Button", gui.transform, "Store", () => { gui.sendevent(); gui.ButtonOpenScreen(store); });
		SceneKit.MakeButton("Back Button", gui.transform, "Back", gui.ButtonBackToPreviousScreen);

		// Built with Make rather than MakeButton, so it gets no label of its own. Its Text child
		// shows the character name, with a ball animation beside it.
		Button characterButton = SceneKit.Make<Button>("Character Selection Button", gui.transform);
		characterButton.onClick.AddListener(() => gui.ButtonOpenScreen(characterSelect));
		gui.characterSelectionButtonText = SceneKit.MakeText("Character Name Text", characterButton.transform);
		gui.characterSelectionButtonBallSpriteAnimator = Ball("Ball", characterButton.transform);

		gui.levelGrid = SceneKit.Make<LevelGrid>("Level Grid", gui.transform);
		// The level button template sits under the level select panel itself, not under the grid,
		// and is inactive.
		gui.levelGrid.levelButtonPrefab = LevelButtonTemplate(gui.transform);

		gui.levelpackLockedPopup = packLocked;
		gui.comingSoonPopup = comingSoon;
		return gui;
	}

	/// <summary>
	/// The inactive template LevelGrid clones for each stage.
	/// </summary>
	static LevelButton LevelButtonTemplate(Transform parent)
	{
		LevelButton button = SceneKit.Make<LevelButton>("Level Button", parent);
		button.gameObject.AddComponent<Image>();
		button.gameObject.AddComponent<Button>();
		button.baseImage = SceneKit.Make<Image>("Base", button.transform);
		button.topImage = SceneKit.Make<Image>("Top", button.transform);
		button.shineImage = SceneKit.Make<Image>("Shine", button.transform);
		button.lockImage = SceneKit.Make<Image>("Lock", button.transform);
		// The Locked label is a child of the lock image, so it goes along with that image's
		// object.
		SceneKit.MakeText("Text", button.lockImage.transform, "Locked");
		button.maxImage = SceneKit.Make<Image>("Max", button.transform);
		button.levelNumberText = SceneKit.MakeText("Level Number Text", button.transform);
		button.progressText = SceneKit.MakeText("Progress Text", button.transform);
		// Three star images named Star 1 to Star 3, stored in that order.
		button.starsActiveImage = new Image[3];
		for (int i = 0; i < button.starsActiveImage.Length; i++)
		{
			button.starsActiveImage[i] = SceneKit.Make<Image>("Star " + (i + 1), button.transform);
		}
		button.gameObject.SetActive(false);
		return button;
	}

	static CharacterSelectGui BuildCharacterSelectPanel(Transform guiLayer, NotEnoughCoinsPopup notEnoughCoins, SlotmachineGui slotmachine)
	{
		// The panel is made bare, then given its Animator before CharacterSelectGui is added.
		GameObject panel = SceneKit.Obj("Character Select Panel", guiLayer);
		panel.AddComponent<Animator>();
		CharacterSelectGui gui = panel.AddComponent<CharacterSelectGui>();

		// The machine template: CharacterSelectGui shows a clone with its name label each opening.
		GameObject machineObject = SceneKit.Obj("Sample Start Machine", panel.transform);
		machineObject.AddComponent<Animator>();
		gui.sampleStartMashine = machineObject.AddComponent<CharacterSelectMachine>();
		SceneKit.MakeText("Character Name Text", machineObject.transform);
		// GetComponentInChildren finds the name text just created, since it is the only Text under
		// the machine object.
		gui.characterNameText = machineObject.GetComponentInChildren<Text>();

		// The cards scroll page by page; the snap stays off until the cards are built.
		gui.scrollRect = SceneKit.Make<ScrollRect>("Character Scroll", panel.transform);
		gui.scrollRectSnapComponent = gui.scrollRect.gameObject.AddComponent<ScrollRectSnap>();
		gui.scrollRectSnapComponent.scrollRect = gui.scrollRect;
		gui.scrollRectSnapComponent.enabled = false;
		// Content carries the grid's Animator and holds the card template.
		Transform content = SceneKit.Obj("Content", gui.scrollRect.transform).transform;
		gui.gridAnimator = content.gameObject.AddComponent<Animator>();
		gui.sampleCharacterPrefab = SampleCharacterTemplate(content);

		Button buyButton = SceneKit.Make<Button>("Buy Button", panel.transform);
		buyButton.onClick.AddListener(gui.BuySelectedCharacter);
		gui.buyButtonText = SceneKit.MakeText("Buy Button Text", buyButton.transform);
		gui.characterPriceImage = SceneKit.Make<Image>("Character Price", buyButton.transform);
		gui.characterPriceText = SceneKit.MakeText("Character Price Text", gui.characterPriceImage.transform);
		gui.removeAdsImage = SceneKit.Make<Image>("Remove Ads Icon", buyButton.transform);
		// The slot machine button calls ButtonGoToSlotMachine first, then opens the slot machine
		// panel and waits for its animation.
		Button slotmachineButton = SceneKit.MakeButton("Slot Machine Button", panel.transform, "Slot Machine", () => {
			gui.ButtonGoToSlotMachine();
			gui.ButtonOpenScreenAndWaitAnimation(slotmachine);
		});
		Button backButton = SceneKit.MakeButton("Back Button", panel.transform, "Back", gui.ButtonBackToPreviousScreen);
		// controlButtons are listed as back, buy, slot machine. The skip animation button gets no
		// listener here.
		gui.controlButtons = new List<Button> { backButton, buyButton, slotmachineButton };
		gui.skipAnimationButton = SceneKit.Make<Button>("Skip Animation Button", panel.transform);

		gui.slotmachineCoinPopup = notEnoughCoins;
		return gui;
	}

	/// <summary>
	/// The card CharacterSelectGui clones once per character, beside the template.
	/// </summary>
	static SampleCharacter SampleCharacterTemplate(Transform content)
	{
		SampleCharacter card = SceneKit.Make<SampleCharacter>("Sample Character", content);
		card.gameObject.AddComponent<Selectable>();
		card.ball = Ball("Ball", card.transform);
		card.capImage = SceneKit.Make<Image>("Cap", card.transform);
		card.selectedFrame = SceneKit.Make<Image>("Selected Frame", card.transform).gameObject;
		return card;
	}

	static SlotmachineGui BuildSlotmachinePanel(Transform guiLayer, StoreGui store, NotEnoughCoinsPopup notEnoughCoins)
	{
		SlotmachineGui gui = SceneKit.Make<SlotmachineGui>("Slot Machine Panel", guiLayer);
		gui.coinsText = SceneKit.MakeText("Coins Text", gui.transform);
		gui.menuButton = SceneKit.MakeButton("Menu Button", gui.transform, "Back", gui.ButtonBackToPreviousScreen);
		gui.addCoinButton = SceneKit.MakeButton("Add Coin Button", gui.transform, "+", gui.ButtonMoreCoinsPressed);
		gui.machineParent = SceneKit.Obj("Machine Parent", gui.transform).transform;

		// The machine sits under machineParent. Its Spin button calls the panel's
		// ButtonSpinPressed, not a Machine method.
		Machine machine = SceneKit.Make<Machine>("Machine", gui.machineParent);
		machine.gameObject.AddComponent<Animation>();
		machine.infoText = SceneKit.MakeText("Info Text", machine.transform);
		machine.nameText = SceneKit.MakeText("Name Text", machine.transform);
		machine.spinButton = SceneKit.MakeButton("Spin Button", machine.transform, "Spin", gui.ButtonSpinPressed);
		machine.spinner = SceneKit.Make<CharacterSpinner>("Character Spinner", machine.transform);
		machine.spinner.image = machine.spinner.gameObject.AddComponent<Image>();
		machine.spawner = Ball("Ball Spawner", machine.transform);
		gui.machine = machine;

		// The slot machine reaches the store and the not-enough-coins popup through these fields.
		gui.storeGui = store;
		gui.slotmachineCoinPopup = notEnoughCoins;
		return gui;
	}

	static StoreGui BuildStorePanel(Transform guiLayer, PackUnlockedPopup packUnlocked)
	{
		StoreGui gui = SceneKit.Make<StoreGui>("Store Panel", guiLayer);
		gui.coinsText = SceneKit.MakeText("Coins Text", gui.transform);
		gui.storeScroll = SceneKit.Make<ScrollRect>("Store Scroll", gui.transform);
		gui.storeItemParent = SceneKit.Obj("Content", gui.storeScroll.transform).transform;
		// The TV padding object starts inactive.
		gui.paddingForTV = SceneKit.Obj("Padding For TV", gui.transform).transform;
		gui.paddingForTV.gameObject.SetActive(false);
		Button offerWall = SceneKit.MakeButton("Offer Wall Button", gui.transform, "Free Coins", gui.ButtonOfferWall);
		gui.offerWallButtonAnimator = offerWall.gameObject.AddComponent<Animator>();
		SceneKit.MakeButton("Back Button", gui.transform, "Back", gui.ButtonBackToPreviousScreen);
		gui.packUnlockedPopup = packUnlocked;

		// The item prefabs carry their labels as children.
		gui.storeItems = new StoreItem[StoreProducts.Length];
		for (int i = 0; i < StoreProducts.Length; i++)
		{
			// Each prefab must have children named exactly Coins Text and Price Text.
			// transform.Find returns null for a missing name, and calling GetComponent on that
			// null throws a NullReferenceException.
			StoreItem item = SceneKit.Prefab<StoreItem>("StoreItems/" + StoreProducts[i]);
			item.coinText = item.transform.Find("Coins Text").GetComponent<Text>();
			item.priceText = item.transform.Find("Price Text").GetComponent<Text>();
			gui.storeItems[i] = item;
		}
		return gui;
	}

	/// <summary>
	/// The BallSpriteAnimation and its ballImage Image share one object.
	/// </summary>
	static BallSpriteAnimation Ball(string name, Transform parent)
	{
		BallSpriteAnimation ball = SceneKit.Make<BallSpriteAnimation>(name, parent);
		ball.ballImage = ball.gameObject.AddComponent<Image>();
		return ball;
	}
}
