/*
 * Runs the level-select menu for one level pack at a time. OnOpened picks the pack from an
 * optional StageData passed under LevelToSelectData, then redraws the grid, stars, coins and
 * character button. The previous and next arrows move between packs. Going past the last pack
 * opens a coming-soon popup, and a locked pack opens a locked popup over its grid. Choosing a
 * level or the tutorial covers the screen, waits out the transition, then loads scene 4 with the
 * chosen data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using SmartLocalization;

public class LevelSelectGui : MenuPanel {
	/// <summary>
	/// Hashtable key under which a caller passes the StageData whose pack should open first.
	/// </summary>
	public const string LevelToSelectData = "levelToSelect";

	public LevelGrid levelGrid;
	public GameObject previousButton;
	public GameObject nextButton;
	public Text starsText;
	public Text coinsText;
	public Text levelPackNameText;

	public MenuPanel levelpackLockedPopup;
	public MenuPanel comingSoonPopup;

	public BallSpriteAnimation characterSelectionButtonBallSpriteAnimator;
	public Text characterSelectionButtonText;

	/// <summary>
	/// Index of the displayed pack; only RefreshWithIndex assigns it.
	/// </summary>
	private int currentLevelPack;

	public override void OnOpened(Hashtable data) {
		base.OnOpened(data);

		int indexToSelect = 0;
		if (data != null && data.ContainsKey(LevelToSelectData)) {
			StageData stageData = data[LevelToSelectData] as StageData;
			if (stageData != null) {
				indexToSelect = stageData.levelPackNumber;
			}
		}
		RefreshWithIndex(indexToSelect);
		RefreshStars();
		RefreshCoins();
		RefreshCharacterSelectionButton();
	}

	/// <summary>
	/// Coins are redrawn every frame, so changes made elsewhere (for example a purchase) show
	/// without an explicit refresh.
	/// </summary>
	void Update() {
		RefreshCoins();
	}

  public void sendevent()
  {
    Plugin_Miririo.Event("PlayMenu", "GoToStore");
  }

	public override void OnWillClose() {
		base.OnWillClose();

		// Closes any locked or coming-soon popup still open on the popup layer.
		menuSystem.popupLayer.CloseCurrent();
	}

	public void ButtonPreviousLevelPack() {
		ChangeLevelPack(-1);
	}

	public void ButtonNextLevelPack() {
		ChangeLevelPack(1);
	}

	void RefreshCharacterSelectionButton() {
		CharacterId characterId = SaveManager.Instance.GetUsedCharacter();
		characterSelectionButtonText.text = LanguageManager.Instance.GetTextValue("Character.Name." + characterId.ToString());

		foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters()) {
			if (entry.id == characterId) {
				characterSelectionButtonBallSpriteAnimator.Initialize(entry.character.spriteResourceName);
				StartCoroutine(BlinkSelectionButtonBallCoroutine());
				break;
			}
		}
	}

	/// <summary>
	/// Waits one frame, then blinks the ball forever with a random pause between 1 and 3 seconds.
	/// It stops only when coroutines are stopped or the object is disabled.
	/// </summary>
	IEnumerator BlinkSelectionButtonBallCoroutine() {
		yield return null;
		while (true) {
			characterSelectionButtonBallSpriteAnimator.Blink();		
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}

	/// <summary>
	/// Moving below pack 0 is ignored. Moving past the last pack opens the coming-soon popup with
	/// that index's star requirement and leaves currentLevelPack unchanged.
	/// </summary>
	void ChangeLevelPack(int offset) {
		int newLevelPack = currentLevelPack + offset;
		if (newLevelPack < 0) {
			return;
		}
		if (newLevelPack >= Database.Instance.levelPacks.Length) {
			Hashtable data = new Hashtable();
			data.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[newLevelPack]);
			data.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
			menuSystem.popupLayer.OpenPanel(comingSoonPopup, data);

			return;
		}
		newLevelPack = Mathf.Clamp(newLevelPack, 0, Database.Instance.levelPacks.Length - 1);

		RefreshWithIndex(newLevelPack);
	}

	public void RefreshSelf() {
		RefreshWithIndex(currentLevelPack);
	}

	void RefreshWithIndex(int levelPackIndex) {
		currentLevelPack = levelPackIndex;

		// The grid returns its first button. It becomes the current selection for keyboard or
		// controller navigation and is stored as the panel's initial selection.
		GameObject firstButton = levelGrid.ShowLevelPack(this, levelPackIndex, Database.Instance.levelPacks[levelPackIndex]);
		EventSystem.current.SetSelectedGameObject(firstButton);
		initiallySelected = new GameObject[]{firstButton};

		// The arrows are hidden at the ends of the pack list.
		previousButton.SetActive(levelPackIndex != 0);
		nextButton.SetActive(levelPackIndex != Database.Instance.levelPacks.Length - 1);
		// Localization keys are 1-based: index 0 reads "Stagepack.1".
		levelPackNameText.text = LanguageManager.Instance.GetTextValue("Stagepack." + (levelPackIndex+1));

		// A locked pack still shows its grid, but with the requirement popup on top, and selection
		// moves to the previous arrow. An unlocked pack closes any open popup.
		if (!SaveManager.Instance.IsLevelPackUnlocked(levelPackIndex)) {
			Hashtable data = new Hashtable();
			data.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[levelPackIndex]);
			data.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
			data.Add("levelPackNumber", levelPackIndex);
			menuSystem.popupLayer.OpenPanel(levelpackLockedPopup, data);
			EventSystem.current.SetSelectedGameObject(previousButton);
		} else {
			menuSystem.popupLayer.CloseCurrent();
		}
	}

	void RefreshStars() {
		starsText.text = SaveManager.Instance.GetTotalCollectedStars().ToString();
	}

	void RefreshCoins() {
		coinsText.text = coinpl.translate(SaveManager.Instance.GetTotalCollectedCoins());
	}

	public void OnLevelButtonClicked(string levelResource, int levelPackNumber, int levelNumber) {
		ScreenTransition.Instance.Cover();
		StartCoroutine(LoadLevelAfter(levelResource, levelPackNumber, levelNumber, ScreenTransition.Instance.transitionTime));
	}

	IEnumerator LoadLevelAfter(string levelResource, int levelPackNumber, int levelNumber, float seconds) {
		// WaitForSeconds uses scaled time, so the load waits for the cover transition to finish.
		yield return new WaitForSeconds(seconds);
		
		StageData stageData = new StageData();
		stageData.levelResource = levelResource;
		stageData.levelPackNumber = levelPackNumber;
		stageData.levelNumber = levelNumber;

		Hashtable levelData = new Hashtable();
		levelData.Add("stageData", stageData);
		// Levels and the tutorial both load scene 4; they differ only by the key "stageData" or
		// "tutorialData".
		SceneLoader.LoadLevel(4, levelData);
	}

	public void ButtonTutorialClicked() {
		ScreenTransition.Instance.Cover();
		StartCoroutine(LoadTutorialAfter(ScreenTransition.Instance.transitionTime));
		AnalyticsManager.LogEvent("TutorialPressed");

		Plugin_Miririo.Event("PlayMenu", "Tutorial");
	}

	IEnumerator LoadTutorialAfter(float seconds) {
		yield return new WaitForSeconds(seconds);

		TutorialData tutorialData = new TutorialData();
		tutorialData.levelResource = "tutorial1";
		tutorialData.sectionNumber = ConfigDatabase.Instance.tutorialConfig.firstTutorial;

		AnalyticsManager.LogEvent("TutorialStarted_" + tutorialData.sectionNumber);
		
		Hashtable levelData = new Hashtable();
		levelData.Add("tutorialData", tutorialData);
		SceneLoader.LoadLevel(4, levelData);
	}
}
