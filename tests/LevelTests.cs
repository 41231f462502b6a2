/*
 * Checks how a level is set up: the single-player start, the spawn points and the first wave, the
 * next wave once one is cleared, and how heroes are looked up by distance and by guid.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	static Vector3[] SpawnPositions(SpawnPoint.Types type)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(SpawnPoint)).Cast<SpawnPoint>()
			.Where(s => s.type == type).Select(s => s.transform.position).ToArray();
	}

	[Fact]
	public void SinglePlayerStartsTheLocalHeroAtASpawnPointAgainstTheFirstWave()
	{
		Play.Wait(6);
		// The 6 s wait comes before the title menu's button is clicked, and two frames then let
		// the level start.
		Play.Click("Single Player");
		Play.Frame();
		Play.Frame();
		Hero hero = Player.localPlayer.hero;
		Assert.True(hero.isLocal);
		Assert.Contains(hero.transform.position, SpawnPositions(SpawnPoint.Types.Player));
		Assert.Equal(new[] { hero }, HeroController.instance.heroes);
		// The map has two player spawn points, three enemy points and one air point, and the first
		// wave has one enemy of each kind.
		Assert.Equal(2, MapController.instance.playerSpawnPoints.Count);
		Assert.Equal(3, MapController.instance.enemySpawnPoints.Count);
		Assert.Single(MapController.instance.airEnemySpawnPoints);
		Assert.Single(Enemies<Stinq>());
		Assert.Single(Enemies<ShitOgre>());
		Assert.Single(Enemies<CrapoDemon>());
		Assert.Contains(Enemies<Stinq>()[0].transform.position, SpawnPositions(SpawnPoint.Types.Enemy));
		Assert.Contains(Enemies<CrapoDemon>()[0].transform.position, SpawnPositions(SpawnPoint.Types.AirEnemy));
	}

	[Fact]
	public void AClearedWaveBringsTheNextLargerOne()
	{
		StartLevel();
		foreach (Enemy enemy in WaveController.Instance.enemies.ToArray())
		{
			// Destroying every enemy clears the wave, and within 0.05 s the next wave arrives with
			// two Stinqs.
			UnityEngine.Object.Destroy(enemy.gameObject);
		}
		Play.Wait(0.05f);
		Assert.Equal(2, Enemies<Stinq>().Length);
		Assert.Single(Enemies<ShitOgre>());
		Assert.Single(Enemies<CrapoDemon>());
	}

	[Fact]
	public void TheClosestHeroIsChosenAndUnknownGuidsFindNone()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Hero other = Hero.CreateInstance(false);
		other.guid = System.Guid.NewGuid();
		hero.transform.position = new Vector3(0, 0, 10);
		other.transform.position = new Vector3(0, 0, -10);
		// (3, 0, -4) is about 6.7 from the other hero at z -10 and about 14.3 from the first hero
		// at z 10, so the other hero is chosen.
		Assert.Same(other, HeroController.GetClosestHero(new Vector3(3, 0, -4)));
		Assert.Same(hero, HeroController.GetClosestHero(new Vector3(3, 0, 4)));
		Assert.Same(other, HeroController.GetHero(other.guid));
		// A guid that no hero holds returns null.
		Assert.Null(HeroController.GetHero(System.Guid.NewGuid()));
	}
}
