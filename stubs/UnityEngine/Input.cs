// Stand-in for Unity's Input. The host and the tests set it with the stand-in-only calls
// SetMouseButton, SetMousePosition and PressKey; the game reads it for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool[] buttons = new bool[3];
		static bool[] buttonsLastFrame = new bool[3];
		static bool[] buttonsNow = new bool[3];
		static List<KeyCode> keysPressed = new List<KeyCode>();
		static List<KeyCode> keysDown = new List<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		/// <summary>Stand-in only: holds or releases a mouse button (a touch) from the next frame on.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			buttons[button] = pressed;
		}

		/// <summary>Stand-in only: moves the pointer, in screen pixels.</summary>
		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		/// <summary>Stand-in only: the key is down during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		public static bool GetMouseButtonDown(int button) { return buttonsNow[button] && !buttonsLastFrame[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttonsNow[button] && buttonsLastFrame[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void BeginFrame()
		{
			for (int i = 0; i < buttons.Length; i++)
				buttonsNow[i] = buttons[i];
			keysDown.Clear();
			keysDown.AddRange(keysPressed);
			keysPressed.Clear();
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < buttons.Length; i++)
				buttonsLastFrame[i] = buttonsNow[i];
		}

		internal static void Reset()
		{
			for (int i = 0; i < buttons.Length; i++)
				buttons[i] = buttonsNow[i] = buttonsLastFrame[i] = false;
			keysPressed.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
