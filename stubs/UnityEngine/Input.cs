// Stand-in for UnityEngine.Input: plain replacement whose state the host sets for one frame (EngineHost.PressKey/SetMouse).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

		internal static void EndFrame()
		{
			foreach (var k in up) if (k >= KeyCode.Mouse0) held.Remove(k);
			up.Clear();
			// A pressed keyboard key counts as held for one frame only, unlike a real held key in
			// Unity; mouse buttons stay held until released through SetMouse.
			foreach (var k in down) if (k < KeyCode.Mouse0) held.Remove(k);
			down.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
	}
}
