// Stand-in for UnityEngine.Input: touches, the mouse and keys, fed by the host or a test between
// frames; "down" and "up" compare with the state at the end of the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		G = 103
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static readonly bool[] s_Buttons = new bool[3];
		static readonly bool[] s_LastButtons = new bool[3];
		static readonly bool[] s_FedButtons = new bool[3];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_LastKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_FedKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static bool touchSupported;

		/// <summary>Feeds the touches of the next frame.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches;
		}

		/// <summary>Feeds a mouse button's state for the next frame.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			s_FedButtons[button] = pressed;
		}

		/// <summary>Feeds a key's state for the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
				s_FedKeys.Add(key);
			else
				s_FedKeys.Remove(key);
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return s_Buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_Buttons[button] && !s_LastButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_Buttons[button] && s_LastButtons[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Contains(key) && !s_LastKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_Keys.Contains(key) && s_LastKeys.Contains(key);
		}

		/// <summary>The frame begins: the buttons and keys fed so far are its state.</summary>
		internal static void NextFrame()
		{
			s_Buttons.CopyTo(s_LastButtons, 0);
			s_FedButtons.CopyTo(s_Buttons, 0);
			s_LastKeys.Clear();
			s_LastKeys.UnionWith(s_Keys);
			s_Keys.Clear();
			s_Keys.UnionWith(s_FedKeys);
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			for (int i = 0; i < s_Buttons.Length; i++)
				s_Buttons[i] = s_LastButtons[i] = s_FedButtons[i] = false;
			s_Keys.Clear();
			s_LastKeys.Clear();
			s_FedKeys.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
