/// <summary>
/// Editor analytics: writes each event to the log instead of sending it.
/// </summary>
public class MockAnalytics : Analytics
{
	public override void StartSession()
	{
		Logger.Log("MockAnalytics: StartSession");
	}

	public override void IncrementEvent(string eventId, int amount)
	{
		Logger.Log("MockAnalytics: IncrementEvent " + eventId + " +" + amount);
	}

	public override void LogEvent(string eventId, bool isTimingEvent)
	{
		Logger.Log("MockAnalytics: LogEvent " + eventId + (isTimingEvent ? " (timed)" : ""));
	}
}
