/// <summary>
/// The platforms a store item is offered on.
/// </summary>
[System.Flags]
public enum EnabledPlatformTypes
{
	Android = 1,
	IOS = 2,
	Amazon = 4,
	Standalone = 8,
	Other = 16,
	ALL = Android | IOS | Amazon | Standalone | Other
}
