/// <summary>
/// Platforms checked against PlatformChecker.PlatformType, which only returns None, Android, IOS or
/// Standalone.
/// </summary>
public enum PlatformTypes
{
	None,
	Android,
	IOS,
	Amazon,
	amazon,
	Kongregate,
	ForTvs,
	Simulator,
	Standalone,
	Computer,
	UNITY
}
