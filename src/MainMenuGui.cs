/*
 * Runs the main menu panel. Each time the panel opens, it refreshes the daily-challenge button,
 * starts a per-frame countdown display, preloads reward and interstitial ads, checks the
 * collect-all-characters achievement and shows a traditional ad. Button handlers route to level
 * select, the tutorial scene, the daily challenge scene, popups, the offer wall and game-platform
 * sign-in. Several handlers return early while the shared static isshowad flag is set. Sign-in
 * leads into the cloud-save flow, which asks for an auto-sync choice while none is recorded, then
 * synchronizes through SaveManager and reports through the cloud save indicator.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
public class MainMenuGui : MenuPanel
{
    #region publics
    public DifficutlySelectGui difficultySelectGui;
    public GameObject mainMenuLogoPrefab;
    public Transform logoSpawner;
    public Text dailyPercentText;
    public Text dailyCountdownText;
    public CanvasGroup dailyChallangeButton;
    public Image dailyChallangeColor;
    public Subbuttons subbuttons;
    public GameObject achievementsButtonObject;
    public MenuPanel levelSelectPanel;
    public BackButtonController backButton;
    public Animator offerWallButtonAnimator;
    public CloudSaveIndicator cloudSaveIndicator;
    public day daypop;
    public GameObject plashAnimation;
    /// <summary>
    /// Set true in Start when the GiftLife preference is above zero; nothing in this class resets
    /// it.
    /// </summary>
    public static bool isoldplayer;
    /// <summary>
    /// Set by ButtonOfferWall and not cleared in this class. While it is true, Play,
    /// DailyChallenge, PushNews and MenuPanel.ButtonOpenScreen all return without acting.
    /// </summary>
    public static bool isshowad;
    public GameObject offwallbutton;
    /// <summary>
    /// Set together with isshowad when the offer wall ad is requested.
    /// </summary>
    public static bool isButtonOfferWall;
    #endregion

    #region privates
    private GameObject mainMenuLogo;
    /// <summary>
    /// Blocks ButtonExitPressed while true. OnShowMoreGames sets it, and HideMoreGames clears it
    /// half a second after OnHideMoreGames.
    /// </summary>
    private bool moreGamesActive = false;
    private bool applicationQuit = false;
    #endregion
    /// <summary>
    /// Set true once the daily challenge button passes its online check, whether the difficulty
    /// panel opens or the challenge starts. MenuPanel.ButtonOpenScreen clears it when the character
    /// select panel opens.
    /// </summary>
    public static bool isdaily = false;
    #region monos
    void Start()
    {
        if(PlayerPrefs.GetInt ("GiftLife") > 0)
        {
            isoldplayer = true;
        }
        // The logo is created hidden and only shown by SpawnLogoAfter 0.1 seconds later.
        mainMenuLogo = Instantiate(mainMenuLogoPrefab);
        // SetParent keeps the world transform by default, so the next two lines reset local scale
        // and position to place the logo at the spawner's origin.
        mainMenuLogo.transform.SetParent(logoSpawner);
        mainMenuLogo.transform.localScale = Vector3.one;
        mainMenuLogo.transform.localPosition = Vector3.zero;
        mainMenuLogo.SetActive(false);

        StartCoroutine(SpawnLogoAfter(0.1f));
        // Update reads Server_Miririo.ValueOfSwitch every frame, so the offer wall button follows
        // the switch value whenever it is set.
        Server_Miririo.Instance.getswitchvalue("btn_ad_showcoin");
    }


    void OnDestroy()
    {
    }
    void OnApplicationQuit()
    {
        applicationQuit = true;
    }
    public void Update()
    {
        // Compares against the string "1". SetActive is called only when the button's state
        // differs from the switch, not every frame.
        if (!offwallbutton.activeSelf && Server_Miririo.ValueOfSwitch == "1")
            offwallbutton.SetActive(true);
        else if (offwallbutton.activeSelf && Server_Miririo.ValueOfSwitch != "1")
            offwallbutton.SetActive(false);

        // Escape calls Exit directly, skipping the confirmation popup in ButtonExitPressed and
        // ignoring moreGamesActive.
        if (Input.GetKeyDown(KeyCode.Escape))
            Plugin_Miririo.Instance.Exit(true);
    }
    public override void OnOpened(System.Collections.Hashtable data)
    {
        // The base call raises OnOpenedEventForSound with this panel's button animation settings.
        base.OnOpened(data);
        // The coroutine loops forever, refreshing both daily texts each frame while the component
        // keeps running.
        StartCoroutine(CountDownCoroutine());
        SetupDailyChallengeButton();

        AdvertManager.Instance.LoadRewardVideo();
        AdvertManager.Instance.LoadInterstitial();
        CheckForCollectEmAllAchievement();
        // PushNewsButton disables this same animator once the news popup is opened.
        if (Server_Miririo.isADUpdata)
            plashAnimation.GetComponent<Animator>().enabled = true;
        else
            plashAnimation.GetComponent<Animator>().enabled = false;
        // Each ShowAd call is preceded by its own ADPosition value; ButtonOfferWall does the same.
        Plugin_Miririo.ADPosition = "MainMenuGui";
        Plugin_Miririo.Instance.ShowAd(Plugin_Miririo.AdType.AD_TraditionAD);
    }

    /// <summary>
    /// Replaces the inspector-assigned subbuttons with the first Subbuttons found in the children,
    /// then resets it.
    /// </summary>
    void SetupGooglePlayButton()
    {
        subbuttons = GetComponentInChildren<Subbuttons>();
        subbuttons.Reset();
    }

    /// <summary>
    /// The button is usable once the tutorial is completed, or always on standalone. Otherwise it
    /// is dimmed to half alpha with a gray color.
    /// </summary>
    void SetupDailyChallengeButton()
    {
        if (SaveManager.Instance.IsTutorialCompleted() || PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            dailyChallangeButton.interactable = true;
            dailyChallangeButton.alpha = 1f;
            dailyChallangeColor.color = Database.Instance.GetColor(ColorType.ButtonBlue);
        }
        else
        {
            dailyChallangeButton.interactable = false;
            dailyChallangeButton.alpha = 0.5f;
            dailyChallangeColor.color = Database.Instance.GetColor(ColorType.ButtonGray);
        }

        // Going offline only changes the look and leaves interactable as set above. A press still
        // reaches ButtonDailyChallengePressed, whose own online check shows the no-connection
        // dialog.
        if(!Server_Miririo.isOnlineTime)
        {
            dailyChallangeButton.alpha = 0.5f;
            dailyChallangeColor.color = Database.Instance.GetColor(ColorType.ButtonGray);
        }
    }

    IEnumerator CountDownCoroutine()
    {
        while(true)
        {
            int percentage = SaveManager.Instance.GetDailyChallengePercentage();
            dailyPercentText.text = percentage+"%";
            dailyCountdownText.text = DailyEventController.Instance.GetNextDayFormattedCountdown();
            yield return null;
        }
    }

    IEnumerator SpawnLogoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        mainMenuLogo.SetActive(true);
    }
    #endregion

    #region buttons
    public void ButtonEditorPressed()
    {
        SceneLoader.LoadLevel(5);
    }

    /// <summary>
    /// Ignored while more games is shown. In the popup, button index 0 (Yes, green) quits and index
    /// 1 (No, red); the color and label arrays are matched by index.
    /// </summary>
    public void ButtonExitPressed()
    {
        if (moreGamesActive)
            return;

        string message = LanguageManager.Instance.GetTextValue("Popup.ExitGame.Message");
       string yepMessage = LanguageManager.Instance.GetTextValue("Popup.Generic.Yes");
       string noMessage = LanguageManager.Instance.GetTextValue("Popup.Generic.No");
        MenuSystem.ShowPopupMessage(MessagePopup.IconType.Question, message, 2, new Color[] { Color.green, Color.red }, new string[] { yepMessage, noMessage }, 
            (int button) =>
            {
                if (button == 0)
                {
                    Application.Quit();
                }
                else if (button == 1)
                {
                    MenuSystem.popupLayer.CloseCurrent();
                }
            }
        );
    }

    public void ButtonDailyChallengePressed()
    {
        if (isshowad)
            return;
        Plugin_Miririo.Event("MainMenu", "DailyChallenge");
        // The event is logged before the online check, so offline presses are counted as well.
        if (! Server_Miririo.isOnlineTime)
        {
            MenuSystem.ShowNoConnectionDialog();
            return;
        }
        AnalyticsManager.LogEvent("DailyChallengePressed");
        DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();
        // A difficulty of None means none has been chosen for today, so the difficulty panel opens
        // instead of the level.
        if (dailyChallengeData.difficulty == DailyChallengeDifficulty.None)
        {
            SelectDailyChallengeDifficulty();
        }
        else
        {
            BeginDailyChallenge(dailyChallengeData);
        }
        isdaily = true;
    }

    private void SelectDailyChallengeDifficulty()
    {
        MenuSystem.guiLayer.OpenPanel(difficultySelectGui);
    }

    /// <summary>
    /// The screen is covered first, and the load waits transitionTime so the scene changes only
    /// after the cover has finished.
    /// </summary>
    private void BeginDailyChallenge(DailyChallengeData dailyChallengeData)
    {
        ScreenTransition.Instance.Cover(ScreenTransition.CoverType.HorizontalLines);
        StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
    }

    private IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Hashtable data = new Hashtable();
        // Scene 4 receives the challenge under the "dailyChallenge" key; LoadTutorialAfter uses
        // the same scene with a "tutorialData" key.
        data["dailyChallenge"] = dailyChallengeData;
        SceneLoader.LoadLevel(4,true, data);
    }

    /// <summary>
    /// Raises the shared close event and notifies listeners with false. The back button is
    /// re-registered only after HideMoreGames' 0.5 second delay.
    /// </summary>
    private void OnHideMoreGames()
    {
        OnClosedEvent.Invoke();
        StartCoroutine(HideMoreGames());
        ButtonController.onClickEvent.Invoke(false);
    }

    private IEnumerator HideMoreGames()
    {
        yield return new WaitForSeconds(0.5f);
        moreGamesActive = false;
        InputController.Instance.AddInputListener(backButton);    
    }

    /// <summary>
    /// Detaches the back button from input and marks more games active, so ButtonExitPressed does
    /// nothing until OnHideMoreGames runs.
    /// </summary>
    private void OnShowMoreGames()
    {
        InputController.Instance.RemoveInputListener(backButton);
        WaitingBlocker.Instance.HideWaitingBlocker();
        ButtonController.onClickEvent.Invoke(false);
        moreGamesActive = true;
    }

    public void ButtonPlayPressed()
    {
        if (isshowad)
            return;
        Plugin_Miririo.Event("MainMenu", "Play");
        // On a platform other than standalone, an unfinished tutorial skips level select and loads
        // the tutorial scene behind a screen cover.
        if (SaveManager.Instance.IsTutorialCompleted() || PlatformChecker.PlatformType == PlatformTypes.Standalone)
            ButtonOpenScreen(levelSelectPanel);
        else
        {           
            ScreenTransition.Instance.Cover(ScreenTransition.CoverType.HorizontalLines);
            StartCoroutine(LoadTutorialAfter(ScreenTransition.Instance.transitionTime));
        }
    }
    public void MoreGamesButton()
    {
    }

    public void PushNewsButton()
    {
        if (isshowad)
            return;
        // Checks IsOnline, while the daily challenge checks isOnlineTime instead.
        if (!Server_Miririo.IsOnline)
        {
            MenuSystem.ShowNoConnectionDialog();
            return;
        }
        plashAnimation.GetComponent<Animator>().enabled = false;
        Hashtable datas = new Hashtable();
        // The popup receives the star requirement at index 1 of the level pack requirements and
        // the player's total collected stars.
        datas.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[1]);
        datas.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
        menuSystem.popupLayer.OpenPanel(daypop, datas);
    }
    public void ButtonGooglePlayPressed()
    {
        GooglePlayPressed();
    }

    /// <summary>
    /// When signed out, the blocker is shown before the connectivity check and hidden in both
    /// branches. After Login, whatever the result, the flow goes to the auto-sync question if the
    /// choice is undecided, or to a sync otherwise. When signed in, the press instead toggles the
    /// sub-buttons and calls the offer-wall animation hook that matches their new state.
    /// </summary>
    void GooglePlayPressed()
    {
        Logger.Log("Google Play Button pressed");
        if (!PluginManager.Instance.GamePlatform.IsSignedIn())
        {
            WaitingBlocker.Instance.ShowWaitingBlocker();
            InternetChecker.Instance.IsConnected(connected =>
            {
                if (connected)
                {
                    Logger.Log("Google Play Login");
                    PluginManager.Instance.GamePlatform.Login((GamePlatform.AsyncResult result) =>
                    {
                        Logger.Log("Google Play Result: " + result.success + " -> " + result.error);
                        WaitingBlocker.Instance.HideWaitingBlocker();
                        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.Undecided)
                        {
                            CheckForUndecidedAutoSync();
                        }
                        else
                        {
                            CloudSaveSynchronize();
                        }
                    });
                }
                else
                {
                    WaitingBlocker.Instance.HideWaitingBlocker();
                    MenuSystem.ShowNoConnectionDialog();
                    AnalyticsManager.LogEvent("NoInternetConnection");
                }
            });
        }
        else
        {
            subbuttons.Toggle();
            if (subbuttons.IsOpened)
                AnimationOfferWallHide();
            else
                AnimationOfferWallOpen();
            // Keeps UI selection on the achievements button after the toggle.
            EventSystem.current.SetSelectedGameObject(achievementsButtonObject);
        }
    }

    /// <summary>
    /// The blocker is hidden before the connection result is checked, so the no-connection dialog
    /// appears without it.
    /// </summary>
    public void ButtonAchievementsPressed()
    {
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                PluginManager.Instance.GamePlatform.ShowAllAchievements();
                AnalyticsManager.LogEvent("AchievementsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    /// <summary>
    /// Same flow as ButtonAchievementsPressed, but it opens the all-time leaderboards.
    /// </summary>
    public void ButtonLeaderboardPressed()
    {
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                PluginManager.Instance.GamePlatform.ShowAllLeaderboards(LeaderboardData.TimeScope.AllTime);
                AnalyticsManager.LogEvent("LeaderboardsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");

            }
        });
    }

    /// <summary>
    /// After logout, CloudSaveSynchronize still runs; when auto-sync is not On, this only marks the
    /// indicator as an error.
    /// </summary>
    public void ButtonLogoutPressed()
    {
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        PluginManager.Instance.GamePlatform.Logout();
        CloudSaveSynchronize();
    }

    /// <summary>
    /// ADPosition must be set before ShowAd, as in OnOpened. The isshowad flag then blocks the
    /// other menu buttons.
    /// </summary>
    public void ButtonOfferWall()
    {
        if (!Server_Miririo.IsOnline)
        {
            MenuSystem.ShowNoConnectionDialog();
            return;
        }
       Plugin_Miririo.ADPosition = "ButtonOfferWall";
       Plugin_Miririo.Instance.ShowAd(Plugin_Miririo.AdType.AD_OfferWall);
        isshowad = true;
        isButtonOfferWall = true;
    }

    public void AnimationOfferWallOpen()
    {
    }

    public void AnimationOfferWallHide()
    {
    }
    #endregion

    #region coroutines

    private IEnumerator LoadTutorialAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // The section comes from the save, bounded by the configured first and last tutorial. For
        // example, section 3 loads the resource "tutorial3".
        int sectionNumber = SaveManager.Instance.GetCurrentTutorialSection(ConfigDatabase.Instance.tutorialConfig.firstTutorial, ConfigDatabase.Instance.tutorialConfig.lastTutorial);
        TutorialData tutorialData = new TutorialData();
        tutorialData.levelResource = "tutorial" + sectionNumber;
        tutorialData.sectionNumber = sectionNumber;

        Hashtable levelData = new Hashtable();
        levelData.Add("tutorialData", tutorialData);
        SceneLoader.LoadLevel(4, levelData);
    }
    #endregion
    #region achievements

    /// <summary>
    /// Stops at the first unowned character. An empty character list leaves unlocked true. The
    /// check runs on every OnOpened.
    /// </summary>
    private void CheckForCollectEmAllAchievement()
    {
        bool unlocked = true;
        foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters())
        {
            if (!SaveManager.Instance.HasOwnedCharacter(entry.id))
            {
                unlocked = false;
                break;
            }
        }
        if (unlocked)
        {
            Logger.Log("Achievement Unlocked: Collect 'em all!");
            PluginManager.Instance.GamePlatform.UnlockAchievement(Achievements.CollectEmAll.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_CollectEmAll");
        }
    }

    #endregion

    #region Cloudsave
    private void CheckForUndecidedAutoSync()
    {
        // The condition is repeated here because GooglePlayPressed checks it before calling. The
        // question is shown only on iOS or when signed in.
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.Undecided)
        {
            if (PlatformChecker.PlatformType == PlatformTypes.IOS || PluginManager.Instance.GamePlatform.IsSignedIn())
            {
                string message = LanguageManager.Instance.GetTextValue("Popup.UseAutoSync.Message");
                string yepMessage = LanguageManager.Instance.GetTextValue("Popup.Generic.Yes");
                string noMessage = LanguageManager.Instance.GetTextValue("Popup.Generic.No");
                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Question, message, 2, new Color[] { Color.green, Color.red }, new string[] { yepMessage, noMessage },
                    (int index) =>
                    {
                        // The popup is closed before acting. Yes turns auto-sync on, syncs behind
                        // the blocker, then checks cloud support 1.2 seconds later; No turns it
                        // off.
                        MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
                        if (index == 0)
                        {
                            SaveManager.Instance.AutoSync = CloudSaveAutoSync.On;
                            CloudSaveSynchronize(true);
                            StartCoroutine(CheckForSupportedCloudSave());
                        }
                        else
                        {
                            SaveManager.Instance.AutoSync = CloudSaveAutoSync.Off;
                        }
                    }
                );
            }
        }
    }

    private void CloudSaveSynchronize(bool blocker = false)
    {
        // With auto-sync Off or Undecided, no sync happens and the indicator shows an error.
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.On)
        {
            cloudSaveIndicator.IndicateProgress();
            if (blocker)
                WaitingBlocker.Instance.ShowWaitingBlocker();

            SaveManager.Instance.Synchronize((bool success) =>
            {
                // The callback may arrive after this object is destroyed. Unity's null comparison
                // on a destroyed component returns true, so the callback exits.
                if (cloudSaveIndicator == null)
                    return;
                if (success)
                    cloudSaveIndicator.IndicateSuccess();
                else
                    cloudSaveIndicator.IndicateError();

                if (blocker)
                    WaitingBlocker.Instance.HideWaitingBlocker();

                // Re-runs the button setup, which re-reads tutorial completion and online state
                // after the sync.
                if (dailyChallangeButton != null)
                    SetupDailyChallengeButton();
            });
        }
        else
        {
            cloudSaveIndicator.IndicateError();
        }
    }

    IEnumerator CheckForSupportedCloudSave()
    {
        yield return new WaitForSeconds(1.2f);
        Logger.Log("CheckForSupportedCloudSave");
        // Shows a single-button OK popup only on iOS when cloud save is reported unsupported.
        if (PlatformChecker.PlatformType == PlatformTypes.IOS 
        && !PluginManager.Instance.CloudSave.IsCloudSaveSupported())
        {
            string message = LanguageManager.Instance.GetTextValue("Popup.EnableiCloud.Message");
            string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
            MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[] { Color.green }, new string[] { ok },
                (int index) =>
                {
                    MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
                }
            );
        }
    }
    #endregion
}
