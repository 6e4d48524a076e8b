/*
 * Runs the start scene against the config server the host starts, checks the settings lists it
 * fills into Server_Miririo and Plugin_Miririo, and presses the start screen's buttons. Every test
 * begins with a new folder and with start-up statics reset, because those statics outlive a host
 * start. A second start on the same folder, or a start with the server stopped, must show the
 * start screen from what the first start stored. Further tests follow the splash into the menu and
 * cover the debug payment, ad, share and exit buttons, the login states, the gift code and the
 * install analytics event.
 */
using System.IO;
using JavaStandIns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start screen's settings load against the config server stand-in (first and cached),
// its buttons, the Init splash with its analytics and sign-in, and the gift code.
public class StartupTests
{
	/// <summary>
	/// Kept so that a test can start again on the same folder and build the expected file paths.
	/// </summary>
	private readonly string dataPath;

	public StartupTests()
	{
		dataPath = TestGame.NewStart();
		TestGame.ResetStartupState();
	}

	// Scene 0 until the start screen shows "touch to start".
	private static DebugCanvas LoadSettings()
	{
		Player.LoadScene(0);
		// Waits up to 60 seconds of engine time, and the failure message carries the progress
		// reached.
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60), "progress " + Server_Miririo.ServerProgress);
		Player.Run(0.2f);
		return Object.FindObjectOfType<DebugCanvas>();
	}

	// What a touch on a start screen button does.
	private static void Press(string button)
	{
		// Buttons are found by their path under DebugCanvas and clicked through onClick, and then
		// one frame runs.
		GameObject.Find("DebugCanvas/" + button).GetComponent<Button>().onClick.Invoke();
		Player.Step();
	}

	[Fact]
	public void SettingsLoadReachesHundredAndFillsTheSwitchLists()
	{
		DebugCanvas debug = LoadSettings();

		Assert.Equal("Progress:100%", debug.ResultText.text);
		Assert.True(debug.TouchToStartButton.activeSelf);
		Assert.False(debug.WaitBlocker.activeSelf);
		Assert.False(Server_Miririo.LoadFailed);
		Assert.Contains("->Load", Player.Log);
		Assert.Equal(new object[] { "1", "1", "0", "1", "0" }, Server_Miririo.Online_All_Switch_List.ToArray());
		Assert.Equal(new object[] { "1", "0", "1", "1" }, Server_Miririo.Online_Switch_List.ToArray());
		Assert.Equal("1500", Server_Miririo.Online_GameSetting_List[0, 1]);
		Assert.Equal(11, Server_Miririo.Pid_List.Count);
		// Prices sit at the same index as their product ids, in a parallel list.
		Assert.Equal("12.00", Server_Miririo.Pricefloat_List[Server_Miririo.Pid_List.IndexOf("Coin1500")]);
		Assert.True(Server_Miririo.IsSDKChannel);
		Assert.Equal(5, Server_Miririo.AdLocation.Count);
		Assert.True(Server_Miririo.isOnlineTime);
		Assert.True(Plugin_Miririo.isadneed);
		Assert.Equal(20, Server_Miririo.Server_AdMap[1, 0]);
		Assert.Equal("coin", Server_Miririo.Server_AdCallBackMap[0, 1]);
	}

	[Fact]
	public void TouchToStartOpensTheSplashThenTheMenu()
	{
		DebugCanvas debug = LoadSettings();

		Press("TouchToStartButton");
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 1, 1));
		InitScreen splash = Object.FindObjectOfType<InitScreen>();
		PluginManager plugins = PluginManager.Instance;
		// The splash holds scene 1 for at least 0.9 seconds and must hand over to scene 2 within
		// the next 0.3.
		Player.Run(0.9f);
		Assert.Equal(1, Player.CurrentScene);
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2, 0.3f));
		Assert.True(Player.RunUntil(() => splash.animator.GetBool(InitScreen.goOutTrigger), 1));
		// Unity's equality reports a destroyed object as null, so this waits until the splash is
		// destroyed.
		Assert.True(Player.RunUntil(() => splash == null, 1));

		// The scene loads destroyed the start screen and kept the DontDestroyOnLoad PluginManager.
		Assert.True(debug == null);
		Assert.True(plugins != null);
		Assert.Same(plugins, PluginManager.Instance);
	}

	[Fact]
	public void SecondStartTakesTheCachedBranch()
	{
		LoadSettings();
		// The same folder keeps what the first load stored, so with the statics reset, scene 0
		// must run without the load step being logged.
		TestGame.NewStart(dataPath);
		TestGame.ResetStartupState();

		DebugCanvas debug = LoadSettings();

		Assert.True(debug.TouchToStartButton.activeSelf);
		Assert.DoesNotContain("->Load", Player.Log);
		Assert.Equal(0, Server_Miririo.ADcount);
		Assert.Equal(5, Server_Miririo.AdLocation.Count);
		// These values equal the first load's, now taken from the stored copy.
		Assert.Equal("0", Server_Miririo.Online_Switch_List[1]);
		Assert.Contains("1500金币", Server_Miririo.Des_List.ToArray());
		Assert.True(Server_Miririo.IsSDKChannel);

		// With the server out of reach, a start takes the cached branch too.
		TestGame.NewStart(dataPath);
		TestGame.ResetStartupState();
		// With the server stopped, the load is marked failed, yet progress still reaches 100 from
		// the stored settings.
		StubServer.ConfigServer.Stop();
		debug = LoadSettings();
		Assert.True(Server_Miririo.LoadFailed);
		Assert.True(debug.TouchToStartButton.activeSelf);
		Assert.DoesNotContain("->Load", Player.Log);
		Assert.Equal("0", Server_Miririo.Online_Switch_List[1]);
		Assert.Equal(5, Server_Miririo.AdLocation.Count);
	}

	[Fact]
	public void AnAdImageThatFailsToDownloadIsNotStored()
	{
		string image = Path.Combine(System.AppContext.BaseDirectory, "ServerData", "www", "ad", "images", "A5.png");
		// The image is moved away so that its download fails, and it is put back in finally so
		// that later tests find it.
		File.Move(image, image + ".away");
		try
		{
			LoadSettings();
		}
		finally
		{
			File.Move(image + ".away", image);
		}
		// Without A5, four ad locations are kept and no local copy of that image is written.
		Assert.Equal(4, Server_Miririo.AdLocation.Count);
		Assert.False(File.Exists(Path.Combine(dataPath, "A5.qinsorce")));
	}

	[Fact]
	public void TheDebugButtonsPayUnpaidShowAdsShareAndExit()
	{
		DebugCanvas debug = LoadSettings();

		// NewStart leaves the SDK unpaid, so each of the seven product buttons fails, which sets
		// OnceFailed and never OnceSuccessful.
		for (int pid = 1; pid <= 7; pid++)
		{
			Press("PanelTestButton/pid0" + pid);
			Assert.Equal("Moeny" + pid + ":fail:unpaid", debug.ResultBuy.text);
		}
		Assert.True(Plugin_Miririo.OnceFailed);
		Assert.False(Plugin_Miririo.OnceSuccessful);
		Press("PanelTestButton/SDKPay");
		// After the SDKPay button, a purchase goes through the channel SDK's carrier payment, as
		// the log shows.
		Press("PanelTestButton/pid05");
		Assert.Contains("[ChannelSdk] carrier payment Moeny5 6.00 (测试计费点5): unpaid", Player.Log);

		Press("PanelTestButton/ShowAD");
		// The first ad shown is the locally stored A1 image in the data folder.
		Assert.Equal("AD0:" + dataPath + "/A1.qinsorce", debug.ResultBuy.text);
		Press("PanelTestButton/ShowShare");
		Assert.Equal("MD5:" + ChannelSdk.SignatureMD5, debug.ResultText2.text);
		Press("PanelTestButton/ScreenShare");
		Assert.Equal(dataPath + "/screencapture.png", ChannelSdk.LastShared);
		Press("PanelTestButton/ADEvent1");
		Assert.Contains("[ChannelSdk] ad reward event 1: 20 -> coin", Player.Log);

		Press("PanelTestButton/DeteleData");
		Assert.Equal(string.Empty, PlayerPrefs.GetString("isDownload"));
		Press("PanelTestButton/SDKPay");
		Press("PanelTestButton/Exit");
		Assert.Contains("[ChannelSdk] exit dialog: confirmed", Player.Log);
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void LoginButtonsSetTheLoginStateTheStartScreenShows()
	{
		DebugCanvas debug = LoadSettings();

		// Login is called directly, and one frame lets the account arrive, so userid takes the
		// SDK's account.
		debug.Login_WeChat();
		Player.Step();
		Assert.True(Plugin_Miririo.iswechatlogin);
		Assert.Equal(ChannelSdk.WeChatAccount, Plugin_Miririo.userid);
		Assert.True(debug.TouchToStartButton.activeSelf);

		Press("PanelTestButton/Loginout");
		Assert.False(Plugin_Miririo.iswechatlogin);
		Assert.Equal(string.Empty, Plugin_Miririo.userid);

		// A QQ account other than the last one: the login buttons show again.
		PlayerPrefs.SetString("QQAccount", "qq_user00");
		DebugCanvas.isbuttonpress = false;
		debug.Login_QQ();
		Player.Step();
		// A stored account that differs from the one signing in sets the different-account flag,
		// which shows the login button and hides touch to start.
		Assert.True(Plugin_Miririo.isdiffQQlogin);
		Assert.True(debug.TencentButton.activeSelf);
		Assert.False(debug.TouchToStartButton.activeSelf);

		debug.Login_Visitor();
		// A visitor login goes on to scene 1 with no user id.
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 1, 1));
		Assert.Equal(string.Empty, Plugin_Miririo.userid);
	}

	[Fact]
	public void GiftCodeIsRedeemedAndAnUnknownOneFails()
	{
		LoadSettings();

		ChannelSdk.GiftCode = "SPRING500";
		Press("PanelTestButton/Exchange");
		// Waits up to 10 seconds until either flag is set, and then checks which one it was.
		Assert.True(Player.RunUntil(() => Plugin_Miririo.OneExchange || Plugin_Miririo.OnceFailed, 10));
		Assert.True(Plugin_Miririo.OneExchange);
		Assert.Equal("500", Server_Miririo.reward_num);

		// Cleared so that the second wait cannot end on the first redemption.
		Plugin_Miririo.OneExchange = false;
		ChannelSdk.GiftCode = "NOSUCHCODE";
		Press("PanelTestButton/Exchange");
		Assert.True(Player.RunUntil(() => Plugin_Miririo.OneExchange || Plugin_Miririo.OnceFailed, 10));
		Assert.True(Plugin_Miririo.OnceFailed);
		Assert.False(Plugin_Miririo.OneExchange);
	}

	[Fact]
	public void TheInstallIsLoggedOnceAcrossStarts()
	{
		// Loading scene 1 directly runs the analytics and sign-in without the settings load.
		Player.LoadScene(1);
		Player.Run(0.3f);
		Assert.Equal("EXISTS", PlayerPrefs.GetString("Analytics_InstalledOn"));
		Assert.Contains("MockAnalytics: LogEvent InstalledOn", Player.Log);
		Assert.Contains("MockAnalytics: StartSession", Player.Log);
		Assert.True(PluginManager.Instance.GamePlatform.IsSignedIn());

		// Saving the changed marker lets it survive the restart. The second start must keep it and
		// log a launch instead of an install.
		PlayerPrefs.SetString("Analytics_InstalledOn", "first start");
		PlayerPrefs.Save();
		TestGame.NewStart(dataPath);
		Player.LoadScene(1);
		Player.Run(0.3f);

		Assert.Equal("first start", PlayerPrefs.GetString("Analytics_InstalledOn"));
		Assert.Contains("MockAnalytics: StartSession", Player.Log);
		Assert.Contains("MockAnalytics: LogEvent LaunchedOn", Player.Log);
		Assert.DoesNotContain("MockAnalytics: LogEvent InstalledOn", Player.Log);
	}
}
