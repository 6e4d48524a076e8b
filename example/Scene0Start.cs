/*
 * Builds the start screen in code. One object carries PluginManager and a configured
 * Server_Miririo. Then the DebugCanvas is built: its texts, wait blocker, button groups and test
 * buttons are assigned to its fields, and each button is wired straight to a DebugCanvas method.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 0, the start screen: the persistent "PluginManager" object (PluginManager and
	/// Server_Miririo, kept across scenes by PluginManager) and the DebugCanvas with its progress
	/// texts, wait blocker, touch-to-start button, QQ/WeChat/guest login buttons and test buttons.
	/// DebugCanvas's own Plugin_Miririo reads the device values and starts the settings load.
	/// </summary>
	public static void Start0()
	{
		PluginManager plugins = SceneKit.Make<PluginManager>("PluginManager");
		Server_Miririo server = plugins.gameObject.AddComponent<Server_Miririo>();
		server.isWeekOnlineGame = true;
		// Both addresses are on config.example, which Program's host map sends to the local config
		// server while UNITY_WWW_HOSTS is unset.
		server.webforall = "http://config.example/settings.xml";
		server.time = "http://config.example/time";
		server.UnityAppId = "100001";
		server.UnityAppSecret = "stub-secret";
		server.vName = "1.2";

		Canvas canvas = SceneKit.Make<Canvas>("DebugCanvas");
		DebugCanvas debug = canvas.gameObject.AddComponent<DebugCanvas>();
		debug.isPanelTestButton = true;
		debug.isTencentButton = false;

		// ResultText starts at "Progress:0%" and WaitBlockerTextButton at "0%"; the other three
		// texts start empty.
		debug.ResultText = SceneKit.MakeText("ResultText", canvas.transform, "Progress:0%");
		debug.ResultText2 = SceneKit.MakeText("ResultText2", canvas.transform, "");
		debug.ResultBuy = SceneKit.MakeText("ResultBuy", canvas.transform, "");

		// WaitBlocker is a bare object, and its two texts are children, so they follow its active
		// state.
		debug.WaitBlocker = SceneKit.Obj("WaitBlocker", canvas.transform);
		debug.WaitBlockerText = SceneKit.MakeText("WaitBlockerText", debug.WaitBlocker.transform, "");
		debug.WaitBlockerTextButton = SceneKit.MakeText("WaitBlockerTextButton", debug.WaitBlocker.transform, "0%");

		// MakeButton returns the Button, but the field takes its GameObject. A click calls
		// debug.TouchToStart.
		debug.TouchToStartButton = SceneKit.MakeButton("TouchToStartButton", canvas.transform, "touch to start", debug.TouchToStart).gameObject;

		// TencentButton and PanelTestButton are bare container objects. Setting either one
		// inactive hides every button built under it, because children are active in the hierarchy
		// only while their parent is.
		debug.TencentButton = SceneKit.Obj("TencentButton", canvas.transform);
		SceneKit.MakeButton("QQ", debug.TencentButton.transform, "QQ登录", debug.Login_QQ);
		SceneKit.MakeButton("WeChat", debug.TencentButton.transform, "微信登录", debug.Login_WeChat);
		SceneKit.MakeButton("Visitor", debug.TencentButton.transform, "游客登录", debug.Login_Visitor);

		debug.PanelTestButton = SceneKit.Obj("PanelTestButton", canvas.transform);
		Transform panel = debug.PanelTestButton.transform;
		// SDKPay holds the label Text found under its button, not the Button, so that field
		// reaches the label directly.
		debug.SDKPay = SceneKit.MakeButton("SDKPay", panel, "SDKMode", debug.SDKpay).GetComponentInChildren<Text>();
		SceneKit.MakeButton("pid01", panel, "pid01", debug.pid01);
		SceneKit.MakeButton("pid02", panel, "pid02", debug.pid02);
		SceneKit.MakeButton("pid03", panel, "pid03", debug.pid03);
		SceneKit.MakeButton("pid04", panel, "pid04", debug.pid04);
		SceneKit.MakeButton("pid05", panel, "pid05", debug.pid05);
		SceneKit.MakeButton("pid06", panel, "pid06", debug.pid06);
		SceneKit.MakeButton("pid07", panel, "pid07", debug.pid07);
		SceneKit.MakeButton("ShowAD", panel, "ShowAD", debug.ShowAD);
		SceneKit.MakeButton("ShowShare", panel, "ShowShare", debug.ShowShare);
		SceneKit.MakeButton("ScreenShare", panel, "ScreenShare", debug.ScreenShare);
		SceneKit.MakeButton("ADEvent0", panel, "ADEvent0", debug.ButtonADEvent0);
		SceneKit.MakeButton("ADEvent1", panel, "ADEvent1", debug.ButtonADEvent1);
		SceneKit.MakeButton("ADEvent2", panel, "ADEvent2", debug.ButtonADEvent2);
		SceneKit.MakeButton("ADEvent3", panel, "ADEvent3", debug.ButtonADEvent3);
		SceneKit.MakeButton("Exchange", panel, "Exchange", debug.ButtonExchange);
		SceneKit.MakeButton("Loginout", panel, "Loginout", debug.Loginout);
		SceneKit.MakeButton("DeteleData", panel, "DeteleData", debug.DeteleData);
		SceneKit.MakeButton("Exit", panel, "Exit", debug.Exit);
	}
}
