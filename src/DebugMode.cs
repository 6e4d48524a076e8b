namespace UMU
{
	/// <summary>
	/// Build switches: IsDebug makes serializer results strict, IsLog turns on verbose SDK logs.
	/// </summary>
	public static class DebugMode
	{
		public static bool IsDebug = false;
		public static bool IsLog = true;
	}
}

namespace ALLETOR
{
	/// <summary>
	/// The same debug switch for the code that only imports ALLETOR.
	/// </summary>
	public static class DebugMode
	{
		public static bool IsDebug
		{
			get { return UMU.DebugMode.IsDebug; }
		}
	}
}
