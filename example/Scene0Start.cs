using UnityEngine;
using UnityEngine.Events;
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
		server.webforall = "http://config.example/settings.xml";
		server.time = "http://config.example/time";
		server.UnityAppId = "100001";
		server.UnityAppSecret = "stub-secret";
		server.vName = "1.2";

		Canvas canvas = SceneKit.Make<Canvas>("DebugCanvas");
		DebugCanvas debug = canvas.gameObject.AddComponent<DebugCanvas>();
		debug.isPanelTestButton = true;
		debug.isTencentButton = false;

		debug.ResultText = StartText("ResultText", canvas.transform, "Progress:0%");
		debug.ResultText2 = StartText("ResultText2", canvas.transform, "");
		debug.ResultBuy = StartText("ResultBuy", canvas.transform, "");

		debug.WaitBlocker = SceneKit.Obj("WaitBlocker", canvas.transform);
		debug.WaitBlockerText = StartText("WaitBlockerText", debug.WaitBlocker.transform, "");
		debug.WaitBlockerTextButton = StartText("WaitBlockerTextButton", debug.WaitBlocker.transform, "0%");

		debug.TouchToStartButton = StartButton("TouchToStartButton", canvas.transform, "touch to start", debug.TouchToStart).gameObject;

		debug.TencentButton = SceneKit.Obj("TencentButton", canvas.transform);
		StartButton("QQ", debug.TencentButton.transform, "QQ登录", debug.Login_QQ);
		StartButton("WeChat", debug.TencentButton.transform, "微信登录", debug.Login_WeChat);
		StartButton("Visitor", debug.TencentButton.transform, "游客登录", debug.Login_Visitor);

		debug.PanelTestButton = SceneKit.Obj("PanelTestButton", canvas.transform);
		Transform panel = debug.PanelTestButton.transform;
		debug.SDKPay = StartButton("SDKPay", panel, "SDKMode", debug.SDKpay).GetComponentInChildren<Text>();
		StartButton("pid01", panel, "pid01", debug.pid01);
		StartButton("pid02", panel, "pid02", debug.pid02);
		StartButton("pid03", panel, "pid03", debug.pid03);
		StartButton("pid04", panel, "pid04", debug.pid04);
		StartButton("pid05", panel, "pid05", debug.pid05);
		StartButton("pid06", panel, "pid06", debug.pid06);
		StartButton("pid07", panel, "pid07", debug.pid07);
		StartButton("ShowAD", panel, "ShowAD", debug.ShowAD);
		StartButton("ShowShare", panel, "ShowShare", debug.ShowShare);
		StartButton("ScreenShare", panel, "ScreenShare", debug.ScreenShare);
		StartButton("ADEvent0", panel, "ADEvent0", debug.ButtonADEvent0);
		StartButton("ADEvent1", panel, "ADEvent1", debug.ButtonADEvent1);
		StartButton("ADEvent2", panel, "ADEvent2", debug.ButtonADEvent2);
		StartButton("ADEvent3", panel, "ADEvent3", debug.ButtonADEvent3);
		StartButton("Exchange", panel, "Exchange", debug.ButtonExchange);
		StartButton("Loginout", panel, "Loginout", debug.Loginout);
		StartButton("DeteleData", panel, "DeteleData", debug.DeteleData);
		StartButton("Exit", panel, "Exit", debug.Exit);
	}

	static Text StartText(string name, Transform parent, string text)
	{
		Text label = SceneKit.Make<Text>(name, parent);
		label.text = text;
		return label;
	}

	static Button StartButton(string name, Transform parent, string label, UnityAction onClick)
	{
		Button button = SceneKit.Make<Button>(name, parent);
		StartText("Text", button.transform, label);
		button.onClick.AddListener(onClick);
		return button;
	}
}
