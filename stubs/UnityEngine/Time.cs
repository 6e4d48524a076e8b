// Stand-in for UnityEngine.Time: simulated game time, advanced by Player one frame at a time.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;

		public static float time => s_Time;
		public static float unscaledTime => s_UnscaledTime;
		public static float deltaTime => s_DeltaTime;
		public static float unscaledDeltaTime => s_UnscaledDeltaTime;
		public static int frameCount => s_FrameCount;
		public static float realtimeSinceStartup => s_UnscaledTime;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set
			{
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. The value cannot be negative."); return; }
				s_TimeScale = value;
			}
		}

		internal static void Advance(float frame)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = frame;
			s_DeltaTime = frame * s_TimeScale;
			s_UnscaledTime += frame;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
		}
	}
}
