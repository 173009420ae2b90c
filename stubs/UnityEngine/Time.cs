// Stand-in for UnityEngine.Time: plain replacement whose clocks are stepped by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
