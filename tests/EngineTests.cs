using UnityEngine;
using Xunit;

// Issue 2: engine rules the jobs rest on, through the start screen and the scenes it loads.
public class EngineTests
{
	public EngineTests()
	{
		TestGame.NewStart();
		TestGame.ResetStartupState();
		Player.LoadScene(0);
	}

	[Fact]
	public void AnExceptionInOneUpdateIsLoggedAndTheFrameGoesOn()
	{
		Object.FindObjectOfType<DebugCanvas>().ResultText = null;

		// DebugCanvas.Update now throws every frame; Server_Miririo's settings load goes on.
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60));
		Assert.Contains(Player.Log, line => line.StartsWith("exception: NullReferenceException") && line.EndsWith("(at DebugCanvas.Update)"));
	}

	[Fact]
	public void ASceneLoadDestroysTheLastScenesObjectsAndKeepsDontDestroyOnLoadOnes()
	{
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60));
		DebugCanvas debug = Object.FindObjectOfType<DebugCanvas>();
		debug.TouchToStart();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 1, 1));
		PluginManager plugins = PluginManager.Instance;

		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2, 5));
		Assert.True(debug == null);
		Assert.True(plugins != null);
		Assert.Same(plugins, PluginManager.Instance);
	}
}
