/*
 * Covers restarting online and offline and the MatchController's rules. The first test hosts
 * through the menus while a second client watches its game-controller replica for a
 * JoinNextMatchWhenCreated call. The second restarts without a network match. The third drives the
 * controller's members, ready set, scores and events directly.
 */
using System.Collections.Generic;
using System.Linq;
using Badumna;
using Badumna.Match;
using UnityEditor;
using UnityEngine;
using Xunit;

public class MatchTests : OnlineTest
{
	[Fact]
	public void RestartingOnlineSendsThePeersAfterTheHostIntoANextMatchOfTheSameName()
	{
		HostGame("Alice", "Duel");
		INetworkFacade bob = ClientWithCustomTypes("Bob");
		List<Copy> bobsReplicas = new List<Copy>();
		// Match names have the form level^index^game, and a restart raises the index from 0 to 1.
		Match<MatchController> joined = Join(bob, Find(bob, level + "^0^Duel"), "Bob", bobsReplicas);
		Until(() => bobsReplicas.Any(c => c.Type == EntityType.GameController));
		GameController before = GameController.instance;
		Matchmaking.instance.RestartLevel();
		// The wait ends once Bob's replicas are removed or his controller replica has received the
		// call.
		Until(() => bobsReplicas.Count == 0 || bobsReplicas.Single(c => c.Type == EntityType.GameController).Calls.Contains("JoinNextMatchWhenCreated"));
		Until(() => GameController.instance != before && GameController.instance != null);
		Assert.True(GameManager.IsHost);
		Assert.Equal(level + "^1^Duel", Find(bob, level + "^1^Duel").Criteria.MatchName);
	}

	[Fact]
	public void RestartingOfflineReloadsTheLevelThroughTheFader()
	{
		StartLevel();
		UnityEngine.Object.Instantiate(Resources.Load("NetworkController"));
		Play.Frame();
		GameController before = GameController.instance;
		Matchmaking.instance.RestartLevel();
		Play.Wait(0.1f);
		// After 0.1 s the fader's box is drawn and the old controller still exists. By 0.4 s it
		// has been replaced in the same level.
		Assert.Contains("[Box] ", Play.Screen);
		Assert.Same(before, GameController.instance);
		Play.Wait(0.3f);
		Assert.NotSame(before, GameController.instance);
		Assert.Equal(level, Application.loadedLevelName);
	}

	[Fact]
	public void TheMatchControllerKeepsMembersScoresAndTheReadySetAndRaisesItsEvents()
	{
		INetworkFacade alice = ClientWithCustomTypes("Alice");
		Match<MatchController> hosted = Create(alice, "Alice", level + "^0^Rules", 4);
		// Only the host wires member removal, so the controller drops Bob when he leaves.
		hosted.MemberRemoved += hosted.Controller.RemoveMember;
		INetworkFacade bob = ClientWithCustomTypes("Bob");
		Match<MatchController> joined = Join(bob, Find(bob, level + "^0^Rules"), "Bob");
		MatchController controller = hosted.Controller;
		Until(() => Members(controller).Length == 2);

		controller.Ready("Bob");
		// Marking Bob ready twice counts once. The match is ready only when every member is ready.
		controller.Ready("Bob");
		Assert.False(controller.MatchReady);
		controller.Ready("Alice");
		Assert.True(controller.MatchReady);
		controller.AddScore("Bob");
		// An unknown name logs an error and changes no score.
		controller.AddScore("Nobody");
		Assert.Contains("Error: Trying to add a score for unknown player", Play.Log);
		// GameScore gives one line per member: the name, two tabs, then the score.
		Assert.Equal("Alice\t\t0\nBob\t\t1\n", controller.GameScore);
		controller.ResetGameScore();
		Assert.Equal("Alice\t\t0\nBob\t\t0\n", controller.GameScore);

		joined.Leave();
		Until(() => Members(controller).Length == 1);
		Assert.Equal("Alice\t\t0\n", controller.GameScore);
		// Once Bob has left, Alice alone is ready, so the match is ready.
		Assert.True(controller.MatchReady);

		List<string> events = new List<string>();
		controller.OnMatchStarted += () => events.Add("started");
		controller.OnMatchEnded += () => events.Add("ended");
		controller.OnStateChanged += state => events.Add(state.ToString());
		controller.StartMatch();
		controller.SetGameState((int)GameState.Spectator);
		controller.EndMatch();
		// The events arrive in call order, and the state is reported by its enum name.
		Assert.Equal(new[] { "started", "Spectator", "ended" }, events);
	}
}
