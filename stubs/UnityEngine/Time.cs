// Stand-in for UnityEngine.Time: simulated game time, advanced by Player one frame at a time; timeScale scales time and deltaTime.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledTime;
		static int s_FrameCount;

		public static float time => s_Time;
		public static float unscaledTime => s_UnscaledTime;
		public static float timeScale = 1f;
		public static float deltaTime => s_DeltaTime;
		public static int frameCount => s_FrameCount;
		public static float realtimeSinceStartup => s_UnscaledTime;

		internal static void Advance(float frame)
		{
			s_FrameCount++;
			s_DeltaTime = frame * timeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += frame;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = 0f;
			timeScale = 1f;
			s_FrameCount = 0;
		}
	}
}
