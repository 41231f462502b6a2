using System;
using System.Net;
using System.Net.Sockets;
using UnityEditor;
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
