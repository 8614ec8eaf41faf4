// Plain stand-in for Unity's Time: a fixed frame step (Engine.FrameTime) scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		static float sTimeScale = 1f;
		internal static float sLevelLoadTime;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - sLevelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale { get { return sTimeScale; } set { sTimeScale = Mathf.Max(0f, value); } }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Engine.FrameTime;
			deltaTime = Engine.FrameTime * sTimeScale;
			unscaledTime += unscaledDeltaTime;
			time += deltaTime;
		}
		internal static void Reset() { sTimeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = sLevelLoadTime = 0f; frameCount = 0; }
	}
}
