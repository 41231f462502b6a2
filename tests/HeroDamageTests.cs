/*
 * Deals repeated damage to the hero and checks the health bar, knockback, screen shake, overlay
 * and death. Each hit that counts takes one sixth of the bar, whatever damage is passed. The hits
 * are spaced 1.2 s apart so that each one counts.
 */
using UnityEditor;
using UnityEngine;
using Xunit;

public class HeroDamageTests : GameTest
{
	[Fact]
	public void HitsLowerTheHealthBarKnockAndShakeUntilTheSixthKillsTheHero()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		// No hit counts in the first 1.1 s of the level either.
		Play.Wait(1.2f);
		hero.TakeDamage(5, new Vector3(5, 0, 0));
		// A second hit within 1.1 s does not count.
		hero.TakeDamage(5, new Vector3(5, 0, 0));
		// Of the two hits, only one counts, which leaves 5/6 of the bar.
		Assert.Equal(5 / 6f, HealthBar.instance.Value, 3);
		Play.Wait(0.1f);
		// A knockback of (5, 0, 0) pushes the hero past x 5.3 within 0.1 s.
		Assert.True(hero.transform.position.x > 5.3f);
		Assert.NotEqual(Vector3.zero, hero.eyeCamera.transform.localPosition);
		Assert.True(GameObject.Find("DisplacementOverlay").renderer.enabled);

		for (int hit = 2; hit <= 6; hit++)
		{
			Play.Wait(1.2f);
			hero.TakeDamage(5, Vector3.zero);
		}
		// After the sixth counted hit the bar is at or below 0, the hero is dead and its component
		// is disabled.
		Assert.True(HealthBar.instance.Value <= 0);
		Assert.True(hero.IsDead);
		Assert.False(hero.enabled);
		Play.Wait(1);
		Assert.True(hero.GetComponent<HeroAnimation>().heroAnimation.IsPlaying("dying"));
		// A second after death the dying clip plays and the view has rolled 90 degrees.
		Assert.Equal(90, hero.eyeCamera.transform.localEulerAngles.z, 1);
	}
}
