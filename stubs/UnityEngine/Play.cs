// Stand-in for the Unity Editor's play mode (UnityEditor): the host a Unity project runs in. It
// holds the scenes of the build (each built in code by a registered builder), starts the first,
// runs frames and passes on the player's clicks, typing, keys and mouse movement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
	public static class Play
	{
		/// <summary>Adds a scene to the build; its index is the order of registration.</summary>
		public static void AddScene(string name, Action build)
		{
			if (!Engine.sceneBuilders.ContainsKey(name))
			{
				Engine.sceneNames.Add(name);
			}
			Engine.sceneBuilders[name] = build;
		}

		/// <summary>Empties the scene, resets time, input and Random, and loads the scene.</summary>
		public static void Start(string scene)
		{
			Engine.Reset();
			Input.Reset();
			GUI.Reset();
			Debug.lines.Clear();
			Engine.LoadLevelNow(scene);
		}

		public static void Frame()
		{
			if (BeforeFrame != null)
			{
				BeforeFrame();
			}
			Input.NextFrame();
			Engine.Frame();
		}

		/// <summary>Runs frames until that much game time has passed (at least one frame).</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds - Time.FrameSeconds * 0.01f;
			do
			{
				Frame();
			}
			while (Time.time < end && Time.timeScale > 0f);
		}

		/// <summary>Calls back before each frame, e.g. so that the host can keep the frames in step
		/// with the clock as the Editor does.</summary>
		public static Action BeforeFrame;

		/// <summary>In the next GUI pass the button (or toggle) with this text is clicked.</summary>
		public static void Click(string text) { GUI.pendingClick = text; }
		/// <summary>The next text field or text area drawn returns this text.</summary>
		public static void Type(string text) { GUI.pendingText = text; }
		/// <summary>Down in the next frame, up in the one after.</summary>
		public static void Key(KeyCode key) { Input.Tap(key); }
		public static void Hold(KeyCode key) { Input.Hold(key); }
		public static void Release(KeyCode key) { Input.Release(key); }
		public static void Look(float dx, float dy) { Input.Look(dx, dy); }

		/// <summary>The controls of the last GUI pass, one line each, e.g. "[Button] Back".</summary>
		public static IList<string> Screen { get { return GUI.screen; } }
		/// <summary>Every log line since Play.</summary>
		public static IList<string> Log { get { return Debug.lines; } }

		public static void Quit() { Engine.Quit(); }
	}
}
