/*
 * Tests hero movement and controls with enemies frozen: walking, jumping, flying on the smash bar,
 * walls, respawning after a fall, the F1 and F6 keys and mouse look. Play.Hold, Release, Key and
 * Look inject input, and Play.Wait advances time.
 */
using UnityEditor;
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
	[Fact]
	public void HeroWalksJumpsAndFliesOnTheSmashBar()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		Vector3 start = hero.transform.position;
		Play.Hold(KeyCode.W);
		Play.Wait(0.5f);
		Play.Release(KeyCode.W);
		Play.Wait(0.5f);
		// The hero starts turned round, so forward is -z.
		Assert.True(hero.transform.position.z < start.z - 3);

		Play.Key(KeyCode.Space);
		Play.Wait(0.2f);
		// A tap of Space lifts the hero above 3 within 0.2 s. It lands back at y 0 by 1.2 s, and
		// the smash bar is still full.
		Assert.True(hero.transform.position.y > 3);
		Play.Wait(1);
		Assert.Equal(0, hero.transform.position.y, 3);
		Assert.True(SmashBar.instance.Value > 0.99f);

		Play.Hold(KeyCode.Space);
		Play.Wait(1);
		Assert.True(hero.transform.position.y > 12);
		// Holding Space for 1 s flies the hero above 12 and uses about 0.3 of the bar.
		Assert.Equal(0.7f, SmashBar.instance.Value, 1);
	}

	[Fact]
	public void WallsStopTheHeroAndAFallBelowTheMapRespawnsIt()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		hero.transform.position = new Vector3(0, 0, -45);
		Play.Hold(KeyCode.W);
		Play.Wait(1.5f);
		Play.Release(KeyCode.W);
		// Starting 4.5 units short of z -49.5 and walking forward (-z) for 1.5 s, the hero is held
		// back by the wall.
		Assert.True(hero.transform.position.z > -49.5f);

		hero.transform.position = new Vector3(0, -25, 0);
		Play.Wait(0.05f);
		// Dropped to y -25, the hero is back at one of the two player spawn points within 0.05 s.
		Assert.Contains(hero.transform.position, new[] { new Vector3(-5, 0, 20), new Vector3(5, 0, 20) });
	}

	[Fact]
	public void F1TogglesSlowMotionAndF6ReloadsTheLevel()
	{
		Hero hero = StartLevel();
		Play.Key(KeyCode.F1);
		Play.Wait(0.05f);
		Assert.Equal(0.1f, Time.timeScale);
		// Slow motion scales the physics step as well: time scale 0.1 and fixed step 0.002.
		Assert.Equal(0.002f, Time.fixedDeltaTime);
		Play.Key(KeyCode.F1);
		Play.Wait(0.05f);
		Assert.Equal(1f, Time.timeScale);

		Play.Key(KeyCode.F6);
		Play.Wait(0.05f);
		// F6 destroys the old hero and gives the local player a new one.
		Assert.True(hero == null);
		Assert.NotNull(Player.localPlayer.hero);
	}

	[Fact]
	public void TheMouseTurnsTheHeroAndTiltsItsView()
	{
		Hero hero = StartLevel();
		Play.Look(2, -1);
		Play.Frame();
		// Starting turned round at 180 degrees, a horizontal look of 2 gives a yaw of 210, and a
		// vertical look of -1 tilts the view 15 degrees.
		Assert.Equal(210, hero.transform.eulerAngles.y, 1);
		Assert.Equal(15, hero.lookTransform.localEulerAngles.x, 1);
	}
}
