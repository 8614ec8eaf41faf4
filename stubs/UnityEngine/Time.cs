// Plain stand-in for Unity's Time: a fixed frame step (Engine.FrameTime) scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		static float sTimeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return sTimeScale; } set { sTimeScale = Mathf.Max(0f, value); } }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Engine.FrameTime * sTimeScale;
			time += deltaTime;
		}
		internal static void Reset() { sTimeScale = 1f; deltaTime = time = 0f; frameCount = 0; }
	}
}
