// Stand-in for Unity 4's immediate-mode GUI, input and screen (UnityEngine). Every control drawn in a
// GUI pass is recorded in draw order (that list is the screen); clicks, typed text, keys and mouse
// movement come from the host's commands.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Key state changes only when the host calls NextFrame, and a click reaches the first enabled
	/// button or toggle drawn with the clicked text, since controls here have no position.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
		mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8
	}

	public class Event
	{
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public char character;
		public static Event current = new Event();
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1024 by 768, while Unity reports the real size of the window.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool showCursor = true;
		public static bool lockCursor;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<KeyCode> taps = new List<KeyCode>(), holds = new List<KeyCode>(), releases = new List<KeyCode>(), tapped = new List<KeyCode>();
		static float lookX, lookY, mouseX, mouseY;

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			taps.Clear();
			holds.Clear();
			releases.Clear();
			tapped.Clear();
			lookX = lookY = mouseX = mouseY = 0f;
		}

		internal static void Tap(KeyCode key) { taps.Add(key); }
		internal static void Hold(KeyCode key) { holds.Add(key); }
		internal static void Release(KeyCode key) { releases.Add(key); }
		internal static void Look(float dx, float dy) { lookX += dx; lookY += dy; }

		/// <summary>Applies the commands given since the last frame: a tapped key is down for one frame
		/// and up the next.</summary>
		internal static void NextFrame()
		{
			down.Clear();
			up.Clear();
			releases.AddRange(tapped);
			tapped.Clear();
			foreach (KeyCode key in releases)
			{
				if (held.Remove(key))
				{
					up.Add(key);
				}
			}
			foreach (KeyCode key in holds)
			{
				if (held.Add(key))
				{
					down.Add(key);
				}
			}
			foreach (KeyCode key in taps)
			{
				if (held.Add(key))
				{
					down.Add(key);
					tapped.Add(key);
				}
			}
			releases.Clear();
			holds.Clear();
			taps.Clear();
			mouseX = lookX;
			mouseY = lookY;
			lookX = lookY = 0f;
			Event.current = new Event();
			foreach (KeyCode key in down)
			{
				Event.current = new Event { type = EventType.KeyDown, keyCode = key, character = Character(key) };
				break;
			}
		}

		static char Character(KeyCode key)
		{
			if (key == KeyCode.Return) return '\n';
			if (key == KeyCode.Space) return ' ';
			if (key >= KeyCode.A && key <= KeyCode.Z) return (char)('a' + (key - KeyCode.A));
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return (char)('0' + (key - KeyCode.Alpha0));
			return '\0';
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		static KeyCode Button(string name)
		{
			switch (name)
			{
				// Each button maps to one key only, while Unity's default input settings also bind
				// a keyboard key to these buttons, such as left Control for Fire1.
				case "Fire1": return KeyCode.Mouse0;
				case "Fire2": return KeyCode.Mouse1;
				case "Fire3": return KeyCode.Mouse2;
				case "Jump": return KeyCode.Space;
			}
			throw new ArgumentException("Input Button " + name + " is not setup.");
		}

		public static bool GetButtonDown(string buttonName) { return GetKeyDown(Button(buttonName)); }
		public static bool GetButtonUp(string buttonName) { return GetKeyUp(Button(buttonName)); }

		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X": return mouseX;
				case "Mouse Y": return mouseY;
				// Only W, A, S and D count and the value jumps straight to -1, 0 or 1, while
				// Unity's default axes also read the arrow keys and smooth the value over time.
				case "Horizontal": return (GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.S) ? 1f : 0f);
			}
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		/// <summary>The cursor stays at the centre of the screen.</summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
	}

	public class GUIStyle
	{
		public int fontSize;
		public Vector2 contentOffset;
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle label { get { return GetStyle("label"); } }

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue(styleName, out style))
			{
				styles[styleName] = style = new GUIStyle();
			}
			return style;
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static GUISkin currentSkin;
		static readonly GUISkin defaultSkin = new GUISkin { name = "Default" };
		static List<string> pass = new List<string>();
		internal static List<string> screen = new List<string>();
		internal static string pendingClick, pendingText;

		public delegate void WindowFunction(int id);

		/// <summary>null means the default skin.</summary>
		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;

		internal static void Reset()
		{
			pass = new List<string>();
			screen = new List<string>();
			pendingClick = pendingText = null;
		}

		internal static void BeginPass()
		{
			pass = new List<string>();
			currentSkin = null;
			color = contentColor = Color.white;
			enabled = true;
		}

		internal static void EndPass()
		{
			screen = pass;
			if (pendingClick != null)
			{
				Console.WriteLine("No button \"" + pendingClick + "\" was drawn");
				pendingClick = null;
			}
		}

		internal static void Record(string kind, string text)
		{
			pass.Add("[" + kind + "] " + (text ?? string.Empty).Replace("\n", "\\n"));
		}

		internal static bool Clicked(string kind, string text)
		{
			Record(kind, text);
			if (pendingClick != null && pendingClick == text && enabled)
			{
				pendingClick = null;
				return true;
			}
			return false;
		}

		internal static string Edited(string kind, string text, int maxLength)
		{
			if (pendingText != null)
			{
				text = maxLength >= 0 && pendingText.Length > maxLength ? pendingText.Substring(0, maxLength) : pendingText;
				pendingText = null;
			}
			Record(kind, text);
			return text;
		}

		public static void Label(Rect position, string text) { Record("Label", text); }
		public static void Box(Rect position, string text) { Record("Box", text); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text);
			func(id);
			return clientRect;
		}

		/// <summary>
		/// Dragging does nothing here, so Window always returns the rect it was given.
		/// </summary>
		public static void DragWindow() { }
		/// <summary>
		/// Control names and focus requests are ignored, so no control ever takes keyboard focus
		/// here, unlike in Unity.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked("Button", text); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return GUI.Clicked("Toggle", text) ? !value : value;
		}

		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Edited("TextField", text, -1); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Edited("TextField", text, maxLength); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Edited("TextArea", text, maxLength); }

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// The scroll position always comes back unchanged, while Unity returns it moved by the
		/// user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
