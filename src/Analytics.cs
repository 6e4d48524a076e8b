/// <summary>
/// Abstract analytics backend: starting sessions, counting events and logging them.
/// </summary>
public abstract class Analytics
{
	public abstract void StartSession();
	public abstract void IncrementEvent(string eventId, int amount);
	public abstract void LogEvent(string eventId, bool isTimingEvent);
}
