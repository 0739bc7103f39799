// Stand-in for UnityEngine.Input and KeyCode (the engine cannot be had here): key states set by
// the host. GetKeyDown is true during the frame after the key went down, and only then.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32, A = 97, D = 100, J = 106, K = 107, P = 112, R = 114, S = 115, T = 116, U = 117, W = 119, Y = 121,
		Keypad1 = 257, Keypad2, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

		/// <summary>Host API: a key goes down or up (between frames).</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			else if (!down) held.Remove(key);
		}

		internal static void EndFrame() => pressed.Clear();

		internal static void Clear()
		{
			held.Clear();
			pressed.Clear();
		}
	}
}
