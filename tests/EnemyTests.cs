/*
 * Checks enemy behaviour in a started level. The wave targets the hero and closes on it, and a
 * killed Stinq or CrapoDemon leaves gibs, fills the smash bar and leaves the wave. The ogre's
 * plasma hurts the hero from range. Enemies run freely except in the ogre test, which freezes
 * them.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	[Fact]
	public void TheWaveChasesTheHeroAndTheStinqHitsIt()
	{
		Hero hero = StartLevel();
		Stinq stinq = Enemies<Stinq>()[0];
		float distance = Vector3.Distance(stinq.transform.position, hero.transform.position);
		Play.Wait(2);
		Assert.All(WaveController.Instance.enemies, enemy => Assert.Same(hero, enemy.targetHero));
		// Within 2 s the Stinq closes by more than 10 units, and after 4 more seconds the health
		// bar has dropped.
		Assert.True(Vector3.Distance(stinq.transform.position, hero.transform.position) < distance - 10);
		Play.Wait(4);
		Assert.True(HealthBar.instance.Value < 1);
	}

	[Fact]
	public void AKilledStinqDiesInGibsAndFillsTheSmashBarOnce()
	{
		StartLevel();
		Stinq stinq = Enemies<Stinq>()[0];
		SmashBar.instance.Value = 0.5f;
		// 4 damage does not kill. TakeDamage returns true only for the hit that kills.
		Assert.False(stinq.TakeDamage(4, Vector3.zero));
		Assert.True(stinq.TakeDamage(8, Vector3.forward));
		// Only the hit that killed it says so, though Death waits for the next Update.
		Assert.False(stinq.TakeDamage(8, Vector3.forward));
		Play.Frame();
		Assert.False(stinq.gameObject.activeSelf);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Gib)));
		// The bar goes from 0.5 to 0.55, so a Stinq kill adds 0.05 only once, even though it was
		// hit again after dying.
		Assert.Equal(0.55f, SmashBar.instance.Value, 3);
		Assert.DoesNotContain(stinq, WaveController.Instance.enemies);
	}

	[Fact]
	public void TheOgreChargesAndShootsPlasmaThatHurtsTheHero()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		ShitOgre ogre = Enemies<ShitOgre>()[0];
		// The ogre is reactivated after the freeze and placed 15 units behind the hero on z.
		ogre.gameObject.SetActive(true);
		ogre.transform.position = hero.transform.position + new Vector3(0, 0, -15);
		Play.Wait(3);
		// It keeps its distance, so only its plasma can have hurt the hero.
		Assert.True(Vector3.Distance(ogre.transform.position, hero.transform.position) > 5);
		Assert.True(HealthBar.instance.Value < 1);
	}

	[Fact]
	public void AKilledDemonFallsAndExplodesOnTheGroundHurtingEnemiesNearby()
	{
		StartLevel();
		CrapoDemon demon = Enemies<CrapoDemon>()[0];
		// Hold pins the Stinq at (0, 0, -30), right below the demon, which starts 8 units above
		// it.
		Stinq stinq = Hold(Enemies<Stinq>()[0], new Vector3(0, 0, -30));
		demon.transform.position = new Vector3(0, 8, -30);
		SmashBar.instance.Value = 0.5f;
		demon.TakeDamage(100, Vector3.zero);
		Play.Wait(0.5f);
		Assert.True(demon.gameObject.activeSelf);
		Assert.True(demon.transform.position.y < 8);
		Play.Wait(1.5f);
		Assert.False(demon.gameObject.activeSelf);
		Assert.True(stinq.health < 10);
		// The smash bar goes from 0.5 to 0.6, so a demon kill adds 0.1. The Stinq's health below
		// 10 shows that the ground blast hurt it.
		Assert.Equal(0.6f, SmashBar.instance.Value, 3);
	}
}
