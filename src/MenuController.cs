/*
 * Sets up the menu scene and opens its first panel. Awake makes this object the singleton, creates
 * each service from its prefab as a child of this object, and then initializes the save manager
 * with the save and config databases. OnLevelDataSet can pass in a Hashtable that sets the
 * initial-start flag and a stage to preselect. Start reads both, so they only take effect if they
 * are set before Start runs. Start applies the language, uncovers the screen at once or after one
 * second, and opens either the level select panel for that stage or the main menu, then starts
 * menu audio a few frames later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Hashtable keys read by OnLevelDataSet; for the initial-start key only its presence matters
	/// and its value is ignored.
	/// </summary>
	public const string InitialStartData = "initialStart";
	public const string LevelToSelectData = "levelToSelect";

	public Database databasePrefab;
	public SaveDatabase saveDatabasePrefab;
	public ConfigDatabase configDatabasePrefab;
	public AudioEvents audioControllerPrefab;

	public SaveManager saveManagerPrefab;
	public QualityManager qualityManagerPrefab;
	public DailyEventController dailyEventControllerPrefab;
	public InputController inputControllerPrefab;

	public MenuPanel mainMenuPanel;
	public MenuPanel levelSelectPanel;

	private MenuSystem menuSystem;

	[HideInInspector]
	public Database database;
	[HideInInspector]
	public SaveDatabase saveDatabase;
	[HideInInspector]
	public ConfigDatabase configDatabase;
	[HideInInspector]
	public AudioEvents audioController;


	[HideInInspector]
	public SaveManager saveManager;
	[HideInInspector]
	public QualityManager qualityManager;
	[HideInInspector]
	public DailyEventController dailyEventController;
	[HideInInspector]
	public InputController inputController;

	private bool initialStart;
	private StageData levelToSelect;

	/// <summary>
	/// Set in Awake, so the Instance getter only searches the scene when no instance has been
	/// stored yet.
	/// </summary>
	private static MenuController instance = null;
	public MenuSystem MenuSystem
	{
		get { return menuSystem; }
	}
	public static MenuController Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<MenuController>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		// -1 asks Unity for the platform's default frame rate instead of a fixed cap.
		Application.targetFrameRate = -1;

		instance = this;

		menuSystem = GameObject.FindObjectOfType<MenuSystem>();

		database = Instantiate(databasePrefab);
		database.transform.parent = transform;

		inputController = Instantiate(inputControllerPrefab);
		inputController.transform.parent = transform;

		saveDatabase = Instantiate(saveDatabasePrefab);
		saveDatabase.transform.parent = transform;

		configDatabase = Instantiate(configDatabasePrefab);
		configDatabase.transform.parent = transform;

		saveManager = Instantiate(saveManagerPrefab);
		saveManager.transform.parent = transform;

		audioController = Instantiate(audioControllerPrefab);
		audioController.transform.parent = transform;
		audioController.gameObject.name = "Menu_AudioController";


		qualityManager = Instantiate(qualityManagerPrefab);
		qualityManager.transform.parent = transform;

		dailyEventController = Instantiate(dailyEventControllerPrefab);
		dailyEventController.transform.parent = transform;

		// Must come after both databases are instantiated, since it receives them.
		saveManager.Init(saveDatabase, configDatabase);
	}

	public void OnLevelDataSet(Hashtable data)
	{
		if (data != null && data.ContainsKey(InitialStartData))
		{
			initialStart = true;
		}

		if (data != null && data.ContainsKey(LevelToSelectData))
		{
			levelToSelect = data[LevelToSelectData] as StageData;
		}
	}

	private void Start()
	{
		SetupLanguage();

		if (initialStart)
		{
			StartCoroutine(ShowMenuScreenAfter(1f));
		}
		else
		{
			// Only reached when initialStart is false, so the uncover argument here is 0; the
			// delayed path passes 1.
			ScreenTransition.Instance.UnCover(initialStart ? 1 : 0);
			ShowMenuScreen();
		}
	}

	private IEnumerator ShowMenuScreenAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);

		ScreenTransition.Instance.UnCover(initialStart ? 1 : 0);

		ShowMenuScreen();
	}

	private void ShowMenuScreen()
	{
		StartCoroutine(InitializeMenuAudio());

		if (levelToSelect != null)
		{
			// The stage is handed to the level select panel in a fresh Hashtable under the same
			// key it arrived with.
			Hashtable data = new Hashtable();
			data.Add(LevelToSelectData, levelToSelect);
			menuSystem.guiLayer.OpenPanel(levelSelectPanel, data);
		}
		else
		{
			menuSystem.guiLayer.OpenPanel(mainMenuPanel, null);
		}
	}

	private void SetupLanguage()
	{
		Logger.Log("-------- SetupLanguage --------");

		// Falls back to English when the device culture is not one the LanguageManager supports.
		string systemLanguage = "en";

		SmartCultureInfo info = LanguageManager.Instance.GetDeviceCultureIfSupported();
		if (info != null)
		{
			systemLanguage = info.languageCode;
		}

		Logger.Log("Unity system language: " + systemLanguage);

		// Any code containing zh is narrowed to a traditional or simplified code from
		// LanguageChecker; any other Chinese type keeps the device code.
		if (systemLanguage.Contains("zh"))
		{
			Logger.Log("IOS system language: " + LanguageChecker.GetCurrentLanguage());

			LanguageChecker.ChineseLanguageType chineseLanguageType = LanguageChecker.GetChineseLanguageType();

			Logger.Log("ChineseLanguageType: " + chineseLanguageType);

			switch (chineseLanguageType)
			{
				case LanguageChecker.ChineseLanguageType.Traditional:
					systemLanguage = "zh-CHT";
					break;
				case LanguageChecker.ChineseLanguageType.Simplified:
					systemLanguage = "zh-CHS";
					break;
			}
		}


		Logger.Log("Correct system language: " + systemLanguage);

		// Both the save data and the LanguageManager are switched to the code the save manager
		// returns here, not to the raw device code.
		string languageCode = SaveManager.Instance.GetLanguageCode(systemLanguage);

		SaveManager.Instance.ChangeLanguage(languageCode);

		LanguageManager.Instance.ChangeLanguage(languageCode);
	}

	private IEnumerator InitializeMenuAudio()
	{
		// Waits three frames before initializing menu audio, so the call runs after the panel has
		// been opened.
		int i = 0;
		while (i < 3)
		{
			yield return null;
			i++;
		}

		audioController.InitializeMenuAudio();
	}
}
