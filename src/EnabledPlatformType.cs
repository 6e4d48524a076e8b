/// <summary>
/// Whether a store item's platforms include the one the game runs on.
/// </summary>
public static class EnabledPlatformType
{
	public static bool ValidPlatform(EnabledPlatformTypes platformTypes)
	{
		return (platformTypes & Current) != 0;
	}

	private static EnabledPlatformTypes Current
	{
		get
		{
			switch (PlatformChecker.PlatformType)
			{
				case PlatformTypes.Android:
					return EnabledPlatformTypes.Android;
				case PlatformTypes.IOS:
					return EnabledPlatformTypes.IOS;
				case PlatformTypes.Standalone:
					return EnabledPlatformTypes.Standalone;
				default:
					return EnabledPlatformTypes.Other;
			}
		}
	}
}
