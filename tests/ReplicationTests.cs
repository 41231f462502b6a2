/*
 * Checks what crosses the network between the game, playing Alice, and a match that Bob creates
 * through a Badumna facade that knows the game's custom types. Bob's side is built from Copy
 * objects: the ones registered as hosted entities stand for the host's game controller, chat,
 * Stinq and projectile controller, and two more stand for Bob's player and hero. Calls that
 * Alice's peer makes on Bob's copies show up in their Calls lists, while Bob's
 * CallMethodOnReplicas and CallMethodOnMember send calls the other way. Every test starts with
 * JoinBobsGame, which must finish before any copy or hero is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Badumna;
using Badumna.Match;
using UnityEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// The game joins Bob's game; Bob is another peer, the stand-in's client, whose hosted entities and
/// whose own player and hero are Copies.
/// </summary>
public class ReplicationTests : OnlineTest
{
	/// <summary>
	/// The match fills this list with Bob's copies of Alice's entities, and AlicesCopy reads it. It
	/// must be cleared when Bob moves to a new match, or copies from the old match would still be
	/// found.
	/// </summary>
	readonly List<Copy> bobsReplicas = new List<Copy>();
	INetworkFacade bob;
	Match<MatchController> bobsMatch;
	Copy bobsGameController, bobsHero, bobsStinq, bobsChat, bobsProjectiles;

	void JoinBobsGame()
	{
		bob = ClientWithCustomTypes("Bob");
		bobsMatch = Create(bob, "Bob", level + "^0^Bob Game", 4, bobsReplicas);
		// Bob's controller drops each member the match reports as leaving.
		bobsMatch.MemberRemoved += bobsMatch.Controller.RemoveMember;
		bobsStinq = new Copy(EntityType.Stinq);
		bobsChat = new Copy(EntityType.ChatController);
		bobsProjectiles = new Copy(EntityType.ProjectileController);
		bobsGameController = new Copy(EntityType.GameController);
		// Hosted entities belong to the match host, which here is Bob, and each is registered with
		// its EntityType value as the type id.
		bobsMatch.RegisterHostedEntity(bobsGameController, (uint)EntityType.GameController);
		bobsMatch.RegisterHostedEntity(bobsChat, (uint)EntityType.ChatController);
		bobsMatch.RegisterHostedEntity(bobsStinq, (uint)EntityType.Stinq);
		bobsMatch.RegisterHostedEntity(bobsProjectiles, (uint)EntityType.ProjectileController);
		// Bob's player and hero are plain entities of his own; the hero starts at z = 10 with a
		// fresh GUID that Alice's peer must reuse.
		bobsMatch.RegisterEntity(new Copy(EntityType.Player) { CharacterName = "Bob" }, (uint)EntityType.Player);
		bobsHero = new Copy(EntityType.Hero) { GUID = Guid.NewGuid(), Position = new Badumna.DataTypes.Vector3(0, 0, 10) };
		bobsMatch.RegisterEntity(bobsHero, (uint)EntityType.Hero);
		LogIn("Alice");
		Play.Click("Find a Game");
		Until(() => Shows("[Button] Bob   Game"));
		Play.Click("Bob   Game");
		// The join counts as done when the level is loaded, both heroes exist here, and Bob holds
		// a copy of Alice's hero carrying her local hero's GUID.
		Until(() => Application.loadedLevelName == level && HeroController.instance.heroes.Count == 2
			&& AlicesCopy(EntityType.Hero) != null && AlicesCopy(EntityType.Hero).GUID == Player.localPlayer.hero.guid);
	}

	Copy AlicesCopy(EntityType type)
	{
		// Returns the first of Bob's copies of the given type, or null while none has arrived.
		return bobsReplicas.FirstOrDefault(c => c.Type == type);
	}

	Hero BobsHeroHere()
	{
		// Single throws unless exactly one hero here is not local, and that hero is Bob's.
		return HeroController.instance.heroes.Single(h => !h.isLocal);
	}

	[Fact]
	public void EachPeersPlayerAndHeroAppearOnTheOtherAndTheirMovesSwitchesAndShotsCross()
	{
		JoinBobsGame();
		Hero alice = Player.localPlayer.hero;
		Hero bob = BobsHeroHere();
		Assert.Equal(bobsHero.GUID, bob.guid);
		Assert.Equal(new UnityEngine.Vector3(0, 0, 10), bob.transform.position);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Player)), p => ((Player)p).CharacterName == "Bob");
		Assert.Equal("Alice", AlicesCopy(EntityType.Player).CharacterName);
		Assert.Equal(alice.guid, AlicesCopy(EntityType.Hero).GUID);

		Play.Hold(KeyCode.W);
		Play.Wait(0.5f);
		Play.Release(KeyCode.W);
		// After half a second of W, the wait ends when Bob's copy of Alice's hero is within 0.01
		// of her real z.
		Until(() => Mathf.Abs(AlicesCopy(EntityType.Hero).Position.Z - alice.transform.position.z) < 0.01f);
		Assert.True(alice.transform.position.z < 17);
		// Moving Bob's copy moves his hero here to the same point.
		bobsHero.Position = new Badumna.DataTypes.Vector3(3, 0, 8);
		Until(() => bob.transform.position == new UnityEngine.Vector3(3, 0, 8));

		Play.Key(KeyCode.Alpha2);
		Play.Wait(0.05f);
		Play.Key(KeyCode.Mouse0);
		Until(() => AlicesCopy(EntityType.Hero).Calls.Contains("FireWeapon"));
		// Alice's switch to the launcher and her shot reach Bob's copy of her hero in that order,
		// and her rocket arrives on the host's projectile controller.
		Assert.Equal(new[] { "SwitchWeapon RocketLauncher", "FireWeapon" }, AlicesCopy(EntityType.Hero).Calls);
		Until(() => bobsProjectiles.Calls.Count > 0);
		Assert.Equal(new[] { "FireRemotePlayerRocket" }, bobsProjectiles.Calls);
		// Alice's own rocket is the only one here, and it is local.
		Assert.True(Assert.Single(All<Rocket>()).IsLocal);
		alice.ChangeStinqTarget();
		Until(() => AlicesCopy(EntityType.Hero).Calls.Contains("SetTarget"));
		// Bob's SetTarget to (1, 2, 3) moves the shared Stinq target on this peer.
		bobsMatch.CallMethodOnReplicas(bobsHero.SetTarget, new Badumna.DataTypes.Vector3(1, 2, 3));
		Until(() => HeroController.instance.stinqTarget.position == new UnityEngine.Vector3(1, 2, 3));
		bobsMatch.CallMethodOnReplicas(bobsHero.SwitchWeapon, WeaponType.RocketChainsawLauncher);
		bobsMatch.CallMethodOnReplicas(bobsHero.FireWeapon);
		// Bob switches to the chainsaw launcher, fires, and sends the projectile with the same 20,
		// 40 and 5 that the weapon checks pass to FirePlayerRocket_Networked.
		bobsMatch.CallMethodOnReplicas<UnityEngine.Vector3, Quaternion, float, float, float>(bobsProjectiles.FireRemotePlayerRocketChainsaw, bob.transform.position, Quaternion.identity, 20, 40, 5);
		// Bob's hero here then holds the chainsaw launcher, is reloading, and his projectile
		// exists.
		Until(() => bob.currentWeapon.Type == WeaponType.RocketChainsawLauncher && bob.currentWeapon.reloadTimeLeft > 0 && All<RocketChainsaw>().Length > 0);
		RocketChainsaw remote = Assert.Single(All<RocketChainsaw>());
		Assert.False(remote.IsLocal);
		// Only the shooter's copy hurts the enemies it passes.
		Stinq stinq = Hold(Enemies<Stinq>()[0], remote.transform.position + remote.transform.forward * 2);
		Play.Wait(0.2f);
		// A Stinq held two units ahead of the remote chainsaw keeps its full 10 health, and no
		// further projectile call goes back to Bob.
		Assert.Equal(10, stinq.health);
		Assert.Equal(new[] { "FireRemotePlayerRocket" }, bobsProjectiles.Calls);
	}

	[Fact]
	public void TheHostsEnemiesAppearOnThePeerAndThePeersDamageReachesTheHost()
	{
		JoinBobsGame();
		// The host's one Stinq appears here as the only enemy.
		Stinq stinq = Assert.Single(WaveController.Instance.enemies) as Stinq;
		Assert.NotNull(stinq);
		Play.Wait(1);
		// The peer spawns no wave of its own.
		Assert.Single(WaveController.Instance.enemies);
		// Damage dealt on the peer is sent to the host's Stinq as a TakeDamageRPC carrying the
		// same amount.
		stinq.TakeDamage(4, UnityEngine.Vector3.zero);
		Until(() => bobsStinq.Calls.Contains("TakeDamageRPC 4"));
		// Bob's own damage call then reaches this peer, whose Stinq settles at 3.
		bobsMatch.CallMethodOnReplicas<float, UnityEngine.Vector3>(bobsStinq.TakeDamageRPC, 3, UnityEngine.Vector3.zero);
		Until(() => stinq.health == 3);
	}

	[Fact]
	public void ChatControllerSendsTheLineTypedBetweenTwoEntersToEveryPeer()
	{
		JoinBobsGame();
		// The first Return opens the chat line, which needs two frames before it takes typing; the
		// second Return sends the line.
		Play.Key(KeyCode.Return);
		Play.Frame();
		Play.Frame();
		Play.Type("Hello Bob");
		Play.Frame();
		Play.Key(KeyCode.Return);
		// The host's chat receives the line with Alice's name in front, while her own screen shows
		// it without the name.
		Until(() => bobsChat.Calls.Contains("Alice: Hello Bob"));
		Assert.Contains("[Label] Hello Bob", Play.Screen);
		bobsMatch.CallMethodOnReplicas(bobsChat.AddMessage, "Bob", "Hi\nAlice");
		// The newline in Bob's text is dropped on display, so 'Hi\nAlice' shows as 'HiAlice'.
		Until(() => Shows("[Label] HiAlice"));
	}

	[Fact]
	public void ReadyAndUnreadyReachTheHostAndTheHostsScoreReachesTheMember()
	{
		JoinBobsGame();
		MatchController bobs = bobsMatch.Controller;
		// Bob marks himself ready first, so MatchReady turns on only when Alice's ready arrives,
		// and her Unready turns it off again.
		bobsMatch.Controller.Ready("Bob");
		Matchmaking.Ready();
		Until(() => bobs.MatchReady);
		Matchmaking.Unready();
		Until(() => !bobs.MatchReady);

		bobs.AddScore("Bob");
		bobs.AddScore("Bob");
		MemberIdentity alice = bobs.Members.Single(m => m.Name == "Alice");
		// Bob's two points are pushed to Alice alone; her score text then has one line per member,
		// made of the name, two tabs and the count.
		bobs.SyncGameScoreTo(bobsMatch, alice);
		Until(() => Matchmaking.currentMatch.Controller.GameScore.Contains("Bob\t\t2\n"));
		Assert.Contains("Alice\t\t0\n", Matchmaking.currentMatch.Controller.GameScore);
	}

	[Fact]
	public void ASpectatorIsToldToWaitAndGetsTheMatchChat()
	{
		JoinBobsGame();
		MemberIdentity alice = bobsMatch.Controller.Members.Single(m => m.Name == "Alice");
		// SetGameState goes to Alice's member only and makes her a spectator, whose screen shows
		// the wait notice and the chat toggle.
		bobsMatch.CallMethodOnMember(alice, bobsMatch.Controller.SetGameState, (int)GameState.Spectator);
		Until(() => Shows("[Label] Please wait for the next round!") && Shows("[Toggle] Display Chat Window"));
	}

	[Fact]
	public void WhenTheHostMovesOnThePeerFollowsIntoTheNextMatch()
	{
		JoinBobsGame();
		GameController before = GameController.instance;
		// The host's call starts the peer's coroutine that waits for the next match, which shows
		// up in the log.
		bobsMatch.CallMethodOnReplicas(bobsGameController.JoinNextMatchWhenCreated);
		Until(() => Play.Log.Contains("IEnumerator JoinNextGameWhenCreated"));
		// Bob leaves and creates the next match with index 1 and the same title; the old copies
		// are cleared before that, so AlicesCopy finds only copies from the new match.
		bobsMatch.Leave();
		bobsReplicas.Clear();
		bobsMatch = Create(bob, "Bob", level + "^1^Bob Game", 4, bobsReplicas);
		// The peer has followed once a new GameController exists here and Bob holds a fresh copy
		// of Alice's hero.
		Until(() => GameController.instance != before && GameController.instance != null && AlicesCopy(EntityType.Hero) != null);
		Assert.Equal(new[] { "Alice", "Bob" }, Members(Matchmaking.currentMatch.Controller));
	}
}
