/// <summary>
/// The state of a run. NotInitialized comes first, so a touch during the first frames does nothing.
/// </summary>
public enum GameState
{
	NotInitialized,
	Initialized,
	BallAppeared,
	Playing,
	FinishedSuccess,
	FinishedFailed
}
