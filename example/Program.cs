using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEditor;
using UnityEngine;

/// <summary>
/// The start: plays the game as the Unity Editor's Play button does, reading one command a line from
/// standard input.
/// </summary>
public static class Program
{
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	public static void Main()
	{
		// As in the Editor a frame takes its 1/60 s of real time, so that copies of the game meet
		// over the network in step.
		Play.BeforeFrame = () =>
		{
			nextFrame = Math.Max(nextFrame + 1.0 / 60, clock.Elapsed.TotalSeconds);
			Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, nextFrame - clock.Elapsed.TotalSeconds)));
		};
		Scenes.Register();
		Play.Start(Scenes.Title);
		string line;
		while ((line = Console.ReadLine()) != null && Run(line.Trim()))
		{
		}
		Play.Quit();
	}

	static bool Run(string line)
	{
		string[] words = line.Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "":
				break;
			case "wait":
				Play.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "click":
				Play.Click(argument);
				break;
			case "type":
				Play.Type(argument);
				break;
			case "key":
				Play.Key(Key(argument));
				break;
			case "hold":
				Play.Hold(Key(argument));
				break;
			case "release":
				Play.Release(Key(argument));
				break;
			case "look":
				string[] delta = argument.Split(' ');
				Play.Look(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				foreach (string control in Play.Screen)
				{
					Console.WriteLine(control);
				}
				break;
			case "scene":
				Console.Write(Scenes.Describe());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
		return true;
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}
