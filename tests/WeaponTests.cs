/*
 * Plays the single-player level to check the hero's three weapons: switching with number keys,
 * firing, cooldowns, rocket blast damage, the homing chainsaw rocket, and where the Stinq target
 * lands. Each test starts the level, freezes the enemies, places them with Hold where it needs
 * them, and drives input through Play.
 */
using UnityEditor;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
	/// <summary>
	/// Returns the first live object of type T, or null when there is none.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	/// <summary>
	/// Clicks the fire button and advances one frame, so the shot is made before any check.
	/// </summary>
	static void Fire()
	{
		Play.Key(KeyCode.Mouse0);
		Play.Frame();
	}

	[Fact]
	public void NumberKeysSwitchWeaponsAndTheButtonFiresEach()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Play.Look(0, -2);
		Play.Key(KeyCode.Alpha2);
		Play.Wait(0.05f);
		Assert.Equal(WeaponType.RocketLauncher, hero.currentWeapon.Type);
		// The rocket launcher hides the shotgun's model; pressing 1 later shows it again.
		Assert.False(hero.shotgun.gameObject.activeSelf);
		Fire();
		Assert.NotNull(Find<Rocket>());
		// Looking 30 degrees down, the rocket meets the ground a few units ahead and explodes.
		Play.Wait(0.3f);
		Assert.Null(Find<Rocket>());
		Assert.NotNull(Find<ExplosionSmoke>());

		// Waits out the launcher's cooldown, which would otherwise hold back the next switch.
		Play.Wait(1);
		Play.Key(KeyCode.Alpha3);
		Play.Wait(0.05f);
		Assert.Equal(WeaponType.RocketChainsawLauncher, hero.currentWeapon.Type);
		Fire();
		Assert.NotNull(Find<RocketChainsaw>());

		Play.Wait(1.5f);
		Play.Key(KeyCode.Alpha1);
		Play.Wait(0.05f);
		Assert.Equal(WeaponType.Shotgun, hero.currentWeapon.Type);
		Assert.True(hero.shotgun.gameObject.activeSelf);
	}

	[Fact]
	public void ShotgunPelletsHurtTheEnemyInTheCrosshairWhichTurnsAggressive()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Play.Frame();
		// The crosshair's material shows whether an enemy is under it: passive at first,
		// aggressive once a Stinq is held six units ahead.
		Assert.Equal("CrossHairPassive", GameObject.Find("CrossHair").renderer.material.name);
		Stinq stinq = Hold(Enemies<Stinq>()[0], hero.transform.position + hero.transform.forward * 6);
		Play.Frame();
		Assert.Equal("CrossHairAggressive", GameObject.Find("CrossHair").renderer.material.name);
		Fire();
		// A full-health Stinq has 10, so any pellet hit leaves it lower.
		Assert.True(stinq.health < 10);
	}

	[Fact]
	public void ARocketBlastHurtsLessWithDistanceAndNothingBeyondItsRadius()
	{
		StartLevel();
		FreezeEnemies();
		ShitOgre ogre = Hold(Enemies<ShitOgre>()[0], new Vector3(0, 0, 2));
		Stinq stinq = Hold(Enemies<Stinq>()[0], new Vector3(0, 0, 4));
		CrapoDemon demon = Hold(Enemies<CrapoDemon>()[0], new Vector3(0, 2, -7));
		// Straight down onto the origin: damage 20, radius 5.
		ProjectileController.FirePlayerRocket_Networked(new Vector3(0, 1, 0), Quaternion.LookRotation(Vector3.down), 20, 40, 5);
		Play.Frame();
		// The closest points of their bounds are 1 and 3.4 away.
		Assert.Equal(30 - 20 * (1 - 1f / 5), ogre.health, 3);
		Assert.Equal(10 - 20 * (1 - 3.4f / 5), stinq.health, 3);
		Assert.Equal(15, demon.health);
	}

	[Fact]
	public void AChainsawRocketHomesOnTheAimedPoint()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Play.Key(KeyCode.Alpha3);
		Play.Wait(0.05f);
		Fire();
		RocketChainsaw rocket = Find<RocketChainsaw>();
		// An ogre off the rocket's line, which the hero then turns to face.
		ShitOgre ogre = Hold(Enemies<ShitOgre>()[0], hero.transform.position + new Vector3(4, 0, -25));
		hero.transform.LookAt(ogre.transform.position);
		Play.Frame();
		// After one frame the rocket's target has followed the hero's new aim to within 3 units of
		// the ogre, and a second later the ogre has been hit.
		Assert.True(Vector3.Distance(rocket.targetPos, ogre.transform.position) < 3);
		Play.Wait(1);
		Assert.True(ogre.health < 30);
	}

	[Fact]
	public void AWeaponCoolsDownBeforeItFiresOrSwitchesAgain()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Play.Key(KeyCode.Alpha2);
		Play.Wait(0.05f);
		Fire();
		// Right after a shot the launcher has not cooled down. The press of 1 is not dropped but
		// waits, so the switch lands between 0.5 and 1.1 seconds after firing.
		Assert.False(hero.currentWeapon.HasCooledDown());
		Play.Key(KeyCode.Alpha1);
		Play.Wait(0.5f);
		Assert.Equal(WeaponType.RocketLauncher, hero.currentWeapon.Type);
		Play.Wait(0.6f);
		Assert.Equal(WeaponType.Shotgun, hero.currentWeapon.Type);
		Assert.True(hero.rocketLauncher.HasCooledDown());
	}

	[Fact]
	public void ChangeStinqTargetMovesTheTargetToTheAimedPoint()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		hero.ChangeStinqTarget();
		// Straight ahead is the south wall, whose face is at z = -49.5.
		Vector3 target = HeroController.instance.stinqTarget.position;
		// The target sits on the wall's face at eye height, to two decimal places.
		Assert.Equal(-49.5f, target.z, 2);
		Assert.Equal(hero.eyeCamera.transform.position.y, target.y, 2);
	}
}
