/*
 * Base class for tests that need the network. Each test gets its own matchmaking server on a
 * loopback port, and BADUMNA_SERVER points the game at it. Extra peers made with Client are
 * tracked so that Dispose can shut them down after returning to the title and before the server
 * stops. Every wait goes through Until, which advances game frames and processes each extra
 * client's network state, with a 10 s limit. Create, Find and Join wrap the match API and turn
 * replicas into Copy objects that hold the values and record the remote calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Badumna;
using Badumna.Match;
using Badumna.Security;
using UnityEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the Badumna stand-in's server on a free loopback port for each test; other peers are the
/// stand-in's own clients.
/// </summary>
public abstract class OnlineTest : GameTest, IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port, which Port gives once the server has started.
	/// </summary>
	readonly MatchmakingServer server = new MatchmakingServer(new IPEndPoint(IPAddress.Loopback, 0));
	readonly List<INetworkFacade> clients = new List<INetworkFacade>();
	/// <summary>
	/// The level name is read when the test object is built.
	/// </summary>
	protected readonly string level = LevelSelectionController.GetCurrentLevelName;

	protected OnlineTest()
	{
		server.Start();
		Environment.SetEnvironmentVariable("BADUMNA_SERVER", "127.0.0.1:" + server.Port);
	}

	public void Dispose()
	{
		// The game returns to the title before the clients and the server are shut down.
		Play.Start(Scenes.Title);
		foreach (INetworkFacade client in clients)
		{
			client.Shutdown();
		}
		server.Stop();
	}

	protected INetworkFacade Client(string name)
	{
		INetworkFacade client = NetworkFacade.Create("test");
		// Each client logs in with a fresh key pair, and the test fails if login does not succeed.
		Assert.True(client.Login(name, UnverifiedIdentityProvider.GenerateKeyPair()));
		clients.Add(client);
		return client;
	}

	/// <summary>
	/// Runs frames, and the other peers' network, until the condition holds.
	/// </summary>
	protected void Until(Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			// A timeout fails the test with the controls on screen and the last five log lines, or
			// all of them when there are fewer.
			Assert.True(watch.ElapsedMilliseconds < 10000, "timed out on " + string.Join(" | ", Play.Screen) + " after " + string.Join(" | ", Play.Log.Skip(Play.Log.Count - 5)));
			Play.Frame();
			foreach (INetworkFacade client in clients)
			{
				client.ProcessNetworkState();
			}
			// Sleeps 1 ms between rounds so the loop does not spin flat out.
			Thread.Sleep(1);
		}
	}

	protected static bool Shows(string control)
	{
		return Play.Screen.Contains(control);
	}

	/// <summary>
	/// From the title menu: Online Multiplayer, the name, Confirm Name.
	/// </summary>
	protected void LogIn(string name)
	{
		Play.Wait(6);
		Play.Click("Online Multiplayer");
		// Waits for the name field before typing, then for the Create a Game button after
		// confirming.
		Until(() => Play.Screen.Any(c => c.StartsWith("[TextField]")));
		Play.Type(name);
		Play.Frame();
		Play.Click("Confirm Name");
		Until(() => Shows("[Button] Create a Game"));
	}

	/// <summary>
	/// Logs in, creates a game and waits for its level.
	/// </summary>
	protected void HostGame(string player, string game)
	{
		LogIn(player);
		Play.Click("Create a Game");
		Play.Frame();
		Play.Type(game);
		Play.Frame();
		Play.Click("Create Game");
		Until(() => Application.loadedLevelName == level);
	}

	/// <summary>
	/// Another peer with the game's types registered, as Network.LogIntoBadumna registers them.
	/// </summary>
	protected INetworkFacade ClientWithCustomTypes(string name)
	{
		// CustomTypes.RegisterTypes registers on Network.Badumna, so the new client is swapped in
		// for the call and the game's own facade is put back.
		INetworkFacade client = Client(name), game = Network.Badumna;
		Network.Badumna = client;
		CustomTypes.RegisterTypes();
		Network.Badumna = game;
		return client;
	}

	static CreateReplica Copies(List<Copy> replicas)
	{
		return (m, s, t) =>
		{
			if (replicas == null)
			{
				return null;
			}
			Copy copy = new Copy((EntityType)t);
			replicas.Add(copy);
			return copy;
		};
	}

	/// <summary>
	/// A match created by another peer, once it hosts it; its replicas are Copies kept in the list.
	/// </summary>
	protected Match<MatchController> Create(INetworkFacade client, string player, string title, int slots, List<Copy> replicas = null)
	{
		MatchmakingCriteria criteria = new MatchmakingCriteria();
		criteria.MatchName = title;
		bool hosting = false;
		Match<MatchController> match = client.Match.CreateMatch(new MatchController(), criteria, slots, player, Copies(replicas), (m, s, r) => replicas.Remove((Copy)r));
		// Hosting follows each state change, so it is true only while the latest status is
		// JoinedAsHost.
		match.StateChanged += (m, e) => hosting = e.Status == MatchStatus.JoinedAsHost;
		// Adding members to the controller keeps its member list in step with the match.
		match.MemberAdded += match.Controller.AddMember;
		Until(() => hosting);
		return match;
	}

	protected MatchmakingResult Find(INetworkFacade client, string title)
	{
		MatchmakingQueryResult found = null;
		// Empty criteria list every match, and Single then requires exactly one with this name.
		client.Match.FindMatches(new MatchmakingCriteria(), r => found = r);
		Until(() => found != null);
		return found.Results.Single(r => r.Criteria.MatchName == title);
	}

	protected static Match<MatchController> Join(INetworkFacade client, MatchmakingResult result, string player, List<Copy> replicas = null)
	{
		// Unlike Create, Join returns at once, so callers wait with Until.
		Match<MatchController> match = client.Match.JoinMatch(new MatchController(), result, player, Copies(replicas), (m, s, r) => replicas.Remove((Copy)r));
		match.MemberAdded += match.Controller.AddMember;
		return match;
	}

	protected static string[] Members(MatchController controller)
	{
		// Names are sorted so that comparisons do not depend on join order.
		return controller.Members.Select(m => m.Name).OrderBy(n => n).ToArray();
	}
}

/// <summary>
/// Another peer's copy of one of the game's entities: it holds the replicated values and records the
/// remote calls it gets.
/// </summary>
public class Copy
{
	public readonly EntityType Type;
	/// <summary>
	/// The remote calls received, in arrival order, recorded as the method name plus the weapon or
	/// damage; AddMessage records "sender: text".
	/// </summary>
	public readonly List<string> Calls = new List<string>();

	public Copy(EntityType type)
	{
		Type = type;
	}

	/// <summary>
	/// These properties receive the values the owning peer replicates.
	/// </summary>
	[Replicable] public string CharacterName { get; set; }
	[Replicable] public Badumna.DataTypes.Vector3 Position { get; set; }
	[Replicable] public float Orientation { get; set; }
	[Replicable] public float LookTransform { get; set; }
	[Replicable] public Guid GUID { get; set; }

	[Replicable] public void SwitchWeapon(WeaponType weapon) { Calls.Add("SwitchWeapon " + weapon); }
	[Replicable] public void FireWeapon() { Calls.Add("FireWeapon"); }
	[Replicable] public void SetTarget(Badumna.DataTypes.Vector3 position) { Calls.Add("SetTarget"); }
	[Replicable] public void TakeDamageRPC(float damage, UnityEngine.Vector3 knockBack) { Calls.Add("TakeDamageRPC " + damage); }
	/// <summary>
	/// All three SyncMonster overloads record the same string, so a test cannot tell which one was
	/// called.
	/// </summary>
	[Replicable] public void SyncMonster(Guid hero, UnityEngine.Vector3 position) { Calls.Add("SyncMonster"); }
	[Replicable] public void SyncMonster(Guid hero, int state, UnityEngine.Vector3 position) { Calls.Add("SyncMonster"); }
	[Replicable] public void SyncMonster(Guid hero, int state, UnityEngine.Vector3 position, UnityEngine.Vector3 movePosition) { Calls.Add("SyncMonster"); }
	[Replicable] public void AddMessage(string sender, string text) { Calls.Add(sender + ": " + text); }
	[Replicable] public void JoinNextMatchWhenCreated() { Calls.Add("JoinNextMatchWhenCreated"); }
	[Replicable] public void FireRemotePlayerRocket(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, float damage, float speed, float aoe) { Calls.Add("FireRemotePlayerRocket"); }
	[Replicable] public void FireRemotePlayerRocketChainsaw(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, float damage, float speed, float aoe) { Calls.Add("FireRemotePlayerRocketChainsaw"); }
}
