// Stand-in for UnityEngine.Time (the engine cannot be had here): simulated and deterministic.
// Each frame lasts Engine.FrameLength unscaled seconds; scaled time advances by that times
// timeScale; fixed steps of 0.02 s follow scaled time. Inside FixedUpdate, time and deltaTime
// are the fixed step's, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, fixedTimeD;
		internal static bool inFixedStep;
		static float frameDelta;

		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime => 0.02f;
		public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
		public static float fixedTime => (float)fixedTimeD;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

		internal static void BeginFrame()
		{
			frameCount++;
			frameDelta = Engine.FrameLength * timeScale;
			timeD += frameDelta;
		}

		internal static void Clear()
		{
			timeD = fixedTimeD = 0;
			frameDelta = 0f;
			frameCount = 0;
			timeScale = 1f;
			inFixedStep = false;
		}
	}
}
