using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game at the title scene, as the start does.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Scenes.Register();
		Play.Start(Scenes.Title);
	}

	/// <summary>
	/// Plays the current level as the Editor plays a scene; returns the local hero.
	/// </summary>
	protected static Hero StartLevel()
	{
		Play.Start(LevelSelectionController.GetCurrentLevelName);
		Play.Frame();
		return Player.localPlayer.hero;
	}

	protected static T[] Enemies<T>() where T : Enemy
	{
		return WaveController.Instance.enemies.OfType<T>().ToArray();
	}

	/// <summary>
	/// Switches the wave's enemies off, so that they neither move nor die (and no wave follows).
	/// </summary>
	protected static void FreezeEnemies()
	{
		foreach (Enemy enemy in WaveController.Instance.enemies)
		{
			enemy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts an enemy there and switches its script and path following off, so it stays put.
	/// </summary>
	protected static T Hold<T>(T enemy, Vector3 position) where T : Enemy
	{
		enemy.gameObject.SetActive(true);
		enemy.transform.position = position;
		enemy.enabled = false;
		AIFollow follow = enemy.GetComponent<AIFollow>();
		if (follow != null)
		{
			follow.enabled = false;
		}
		return enemy;
	}

	/// <summary>
	/// An object with an Animation that has these clips, each a second long.
	/// </summary>
	protected static Animation Animated(string name, params string[] clips)
	{
		Animation animation = new GameObject(name).AddComponent<Animation>();
		foreach (string clip in clips)
		{
			animation.AddClip(new AnimationClip { name = clip }, clip);
		}
		return animation;
	}

	protected static T[] All<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	/// <summary>
	/// A loopback port that nothing listens on.
	/// </summary>
	protected static int UnusedPort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
