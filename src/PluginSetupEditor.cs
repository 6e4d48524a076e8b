/*
 * Gives the plugin manager mock or editor versions of analytics, platform, purchases and cloud
 * save.
 */
using UnityEngine;

public class PluginSetupEditor : IPluginSetup
{
	public void Setup(PluginManager pluginManager)
	{
		PluginManager.Instance.Analytics = new MockAnalytics();
		PluginManager.Instance.GamePlatform = new EditorPlatform();
		PluginManager.Instance.Microtransactions = new MockMicrotransactions();
		PluginManager.Instance.CloudSave = new EditorCloudSave();
	}
}
