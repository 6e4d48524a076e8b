/*
 * Drives one button in the level-select grid. Awake hooks the click handler, and Setup stores the
 * level's identity and draws its number, points, stars, lock state and completed state. A click
 * forwards the stored resource and indices to the owning LevelSelectGui, so Setup must run before
 * a click can do anything useful.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
	public Text levelNumberText;
	public Text progressText;
	public Image lockImage;
	public Image maxImage;
	public Image baseImage;
	public Image topImage;
	public Image shineImage;
	public Image[] starsActiveImage;

	private LevelSelectGui levelSelectGui;
	
	/// <summary>
	/// Both indices are -1 until Setup assigns them.
	/// </summary>
	private int levelPackNumber = -1;
	private int levelNumber = -1;

	private Button button;

	private string levelResource;

	public void Awake() {
		button = GetComponent<Button>();
		button.onClick.AddListener(OnClick);
	}
	
	public void Setup(LevelSelectGui levelSelectGui, string levelResource, int levelPackNumber, int levelNumber, int currentPoints, int totalPoints, int stars, bool locked) {
		this.levelSelectGui = levelSelectGui;
		this.levelResource = levelResource;
		this.levelPackNumber = levelPackNumber;
		this.levelNumber = levelNumber;
		
		// Shows a 1-based global number built from the pack offset plus the level index plus one.
		levelNumberText.text = (levelPackNumber * ConfigDatabase.Instance.stagesInPack + levelNumber + 1).ToString();
		progressText.text = currentPoints.ToString() + "/" + totalPoints.ToString();
	
		SetStars(stars);
		// The order matters: SetLocked sets the base colour to the pack colour, and SetMax then
		// overrides it with yellow for a fully completed level.
		SetLocked(locked);
		// Completion means currentPoints >= totalPoints. For example, 50/50 hides the "x/y" text
		// and shows the max and shine images.
		SetMax(currentPoints >= totalPoints);
	}

	void SetMax(bool max) {
		progressText.gameObject.SetActive(!max);
		maxImage.gameObject.SetActive(max);
		shineImage.gameObject.SetActive(max);

		if (max) {
			baseImage.color = Database.Instance.GetColor(ColorType.ButtonYellow);

			var colors = ColorBlock.defaultColorBlock;
			colors.normalColor = Database.Instance.GetColor(ColorType.ButtonLightYellow);
			colors.highlightedColor = Database.Instance.GetColor(ColorType.ButtonYellow);
			colors.pressedColor = Database.Instance.GetColor(ColorType.ButtonYellow);
			colors.disabledColor = Database.Instance.GetColor(ColorType.ButtonGray);
			button.colors = colors;
		} else {
			var colors = ColorBlock.defaultColorBlock;
			colors.normalColor = Database.Instance.GetColor(ColorType.ButtonGray);
			colors.highlightedColor = Database.Instance.GetColor(GetColorForPack(levelPackNumber));
			colors.pressedColor = Database.Instance.GetColor(GetColorForPack(levelPackNumber));
			colors.disabledColor = Database.Instance.GetColor(ColorType.ButtonGray);
			button.colors = colors;
		}
	}

	void SetLocked(bool locked) {
		lockImage.gameObject.SetActive(locked);
		// Disabling the Button component stops clicks on a locked level while it stays visible.
		button.enabled = !locked;
		if (locked) {
			levelNumberText.color = Database.Instance.GetColor(ColorType.LevelLockedText);
			progressText.color = Database.Instance.GetColor(ColorType.LevelLockedText);

			baseImage.color = Database.Instance.GetColor(ColorType.ButtonInactive);
		} else {
			levelNumberText.color = Database.Instance.GetColor(ColorType.LevelUnlockedText);
			progressText.color = Database.Instance.GetColor(ColorType.LevelUnlockedText);

			baseImage.color = Database.Instance.GetColor(GetColorForPack(levelPackNumber));
		}
	}

	/// <summary>
	/// Activates the first 'stars' images. A count of zero or less shows none, and a count above
	/// the array length shows all of them.
	/// </summary>
	public void SetStars(int stars) {
		for (int i = 0; i < starsActiveImage.Length; i++) {
			starsActiveImage[i].gameObject.SetActive(i < stars);
		}
	}

	public void OnClick() {
		Plugin_Miririo.Event("PlayMenu", "Play");
		levelSelectGui.OnLevelButtonClicked(levelResource, levelPackNumber, levelNumber);
	}

	/// <summary>
	/// Pack 0 maps to Pack1 and pack 1 to Pack2; any other index uses ButtonGreen.
	/// </summary>
	ColorType GetColorForPack(int pack) {
		switch (pack) {
		case 0:
			return ColorType.Pack1;
		case 1:
			return ColorType.Pack2;		
		default:
			return ColorType.ButtonGreen;
		}
	}
}
