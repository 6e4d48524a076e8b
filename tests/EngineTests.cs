using UnityEngine;
using Xunit;

// An exception in a message is logged and the frame goes on, through the start screen.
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
}
