// Stand-in for UnityEngine.Debug and Screen (the engine cannot be had here): logs go to the
// console's error stream (standard output is the host's protocol), drawing does nothing, the
// screen is 1920x1080.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}
}
