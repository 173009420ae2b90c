// Stand-in for UnityEngine.Time: plain replacement whose clocks are stepped by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime => deltaTime;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad => time - levelStart;
		public static float fixedTime => time;
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		internal static float levelStart;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelStart = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
