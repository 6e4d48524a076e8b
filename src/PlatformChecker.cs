using UnityEngine;

/// <summary>
/// The platform the game runs on, from Application.platform; any other (the editor) is None.
/// </summary>
public static class PlatformChecker
{
	public static PlatformTypes PlatformType
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return PlatformTypes.Android;
				case RuntimePlatform.IPhonePlayer:
					return PlatformTypes.IOS;
				case RuntimePlatform.WindowsPlayer:
					return PlatformTypes.Standalone;
				default:
					return PlatformTypes.None;
			}
		}
	}

	public static bool ValidPlatform(PlatformTypes platformType)
	{
		return PlatformType == platformType;
	}
}
