// Stand-in for the Unity engine's input (UnityEngine): the read API the scripts call, plus
// stand-in-only setters for the host. One-frame "down" and "up" states clear after each frame; a
// one-frame press is up the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Return, Escape, Pause, JoystickButton3 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<string> s_held = new HashSet<string>(), s_down = new HashSet<string>(), s_up = new HashSet<string>(), s_once = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static readonly bool[] s_mouse = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
		static Touch[] s_touches = new Touch[0];
		static AccelerationEvent[] s_accelerationEvents = new AccelerationEvent[0];

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static bool multiTouchEnabled { get { return true; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static AccelerationEvent[] accelerationEvents { get { return (AccelerationEvent[])s_accelerationEvents.Clone(); } }

		/// <summary>Unity's key names: "escape", "return", "joystick button 3".</summary>
		static string KeyName(KeyCode key)
		{
			string n = key.ToString();
			return n.StartsWith("JoystickButton") ? "joystick button " + n.Substring(14) : n.ToLowerInvariant();
		}

		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
		public static bool GetKeyDown(string name) { return s_down.Contains("key:" + name); }
		public static bool GetButton(string name) { return s_held.Contains("btn:" + name); }
		public static bool GetButtonDown(string name) { return s_down.Contains("btn:" + name); }
		public static bool GetButtonUp(string name) { return s_up.Contains("btn:" + name); }
		public static float GetAxis(string name) { float v; return s_axes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetMouseButton(int button) { return s_mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return s_mouseUp[button]; }

		static void Set(string id, bool held)
		{
			if (held && s_held.Add(id))
			{
				s_down.Add(id);
			}
			else if (!held && s_held.Remove(id))
			{
				s_up.Add(id);
			}
		}

		/// <summary>Stand-in: the key goes down for this frame only.</summary>
		public static void PressKey(KeyCode key) { Set("key:" + KeyName(key), true); s_once.Add("key:" + KeyName(key)); }
		/// <summary>Stand-in: holds or releases a named button ("Jump", "Fire1", "Button 0").</summary>
		public static void SetButton(string name, bool held) { Set("btn:" + name, held); }
		/// <summary>Stand-in: the named button goes down for this frame only.</summary>
		public static void PressButton(string name) { Set("btn:" + name, true); s_once.Add("btn:" + name); }
		/// <summary>Stand-in: sets a named axis ("Horizontal", "Vertical").</summary>
		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		/// <summary>Stand-in: holds or releases a mouse button at the current position.</summary>
		public static void SetMouseButton(int button, bool held)
		{
			if (held != s_mouse[button])
			{
				s_mouse[button] = held;
				(held ? s_mouseDown : s_mouseUp)[button] = true;
			}
		}
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		public static void SetAccelerationEvents(params AccelerationEvent[] events) { s_accelerationEvents = events ?? new AccelerationEvent[0]; }

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			foreach (string id in s_once)
			{
				s_held.Remove(id);
				s_up.Add(id);
			}
			s_once.Clear();
			for (int i = 0; i < 3; i++)
			{
				s_mouseDown[i] = false;
				s_mouseUp[i] = false;
			}
		}
	}
}
