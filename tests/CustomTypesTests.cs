/*
 * Checks that each game type registered for replication reaches another peer with its value
 * intact. Alice hosts a match and registers a Probe entity that holds one property of each type.
 * Bob joins, and his create-replica callback builds an empty Probe that the replicated values fill
 * in. Each property is then compared with the value that was sent.
 */
using System;
using System.Collections.Generic;
using Badumna;
using Badumna.Match;
using UnityEngine;
using Xunit;

public class CustomTypesTests : OnlineTest
{
	/// <summary>
	/// Holds one Replicable property for each type under test, covering a collection, Unity value
	/// types, a Guid and a game enum.
	/// </summary>
	class Probe
	{
		[Replicable] public Dictionary<string, int> Scores { get; set; }
		[Replicable] public Color Tint { get; set; }
		[Replicable] public Guid Id { get; set; }
		[Replicable] public UnityEngine.Vector3 Place { get; set; }
		[Replicable] public Vector2 Spot { get; set; }
		[Replicable] public Ray Aim { get; set; }
		[Replicable] public Quaternion Turn { get; set; }
		[Replicable] public WeaponType Weapon { get; set; }
	}

	[Fact]
	public void TheGamesTypesCrossTheWireIntact()
	{
		INetworkFacade alice = ClientWithCustomTypes("Alice");
		Match<MatchController> hosted = Create(alice, "Alice", "Arena^0^Types", 4);
		Probe sent = new Probe
		{
			Scores = new Dictionary<string, int> { { "Alice", 3 }, { "Bob", 0 } },
			Tint = new Color(0.1f, 0.2f, 0.3f, 0.4f),
			Id = Guid.NewGuid(),
			Place = new UnityEngine.Vector3(1, 2, 3),
			Spot = new Vector2(4, 5),
			Aim = new Ray(new UnityEngine.Vector3(1, 2, 3), UnityEngine.Vector3.forward),
			Turn = Quaternion.Euler(10, 20, 30),
			Weapon = WeaponType.RocketChainsawLauncher
		};
		// The entity is registered as type 0, and Bob's create callback ignores the type and
		// always returns a new Probe.
		hosted.RegisterEntity(sent, 0);

		INetworkFacade bob = ClientWithCustomTypes("Bob");
		Probe received = null;
		bob.Match.JoinMatch(new MatchController(), Find(bob, "Arena^0^Types"), "Bob", (m, s, t) => received = new Probe(), (m, s, r) => { });
		// Until pumps frames and both clients' network state until Bob's callback has made a
		// replica.
		Until(() => received != null);
		Assert.Equal(sent.Scores, received.Scores);
		Assert.Equal(sent.Tint, received.Tint);
		Assert.Equal(sent.Id, received.Id);
		Assert.Equal(sent.Place, received.Place);
		Assert.Equal(sent.Spot, received.Spot);
		// The Ray is compared field by field, origin first and then direction.
		Assert.Equal(sent.Aim.origin, received.Aim.origin);
		Assert.Equal(sent.Aim.direction, received.Aim.direction);
		Assert.Equal(sent.Turn, received.Turn);
		Assert.Equal(sent.Weapon, received.Weapon);
	}
}
