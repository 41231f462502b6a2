/*
 * Drives the hero, enemy and third-person animation components through scripted input and state
 * flags, then checks which clips play after each step. Each test starts a level and freezes the
 * enemies, so only the character being driven changes. Play advances frames and simulated time, so
 * each wait sets how far an animation has moved on before the check.
 */
using UnityEditor;
using UnityEngine;
using Xunit;

public class AnimationTests : GameTest
{
	[Fact]
	public void TheHeroIdlesRunsFliesAimsThroughoutThenDiesAndGetsUp()
	{
		Hero hero = StartLevel();
		FreezeEnemies();
		HeroAnimation heroAnimation = hero.GetComponent<HeroAnimation>();
		Animation clips = heroAnimation.heroAnimation;
		Play.Wait(0.1f);
		// After 0.1 s with no input the hero plays idle and aim together, and aim stays layered
		// over the run states checked next.
		Assert.True(clips.IsPlaying("idle") && clips.IsPlaying("aim"));
		Play.Hold(KeyCode.W);
		Play.Wait(0.3f);
		Assert.True(clips.IsPlaying("run_forward") && clips.IsPlaying("aim"));
		Assert.False(clips.IsPlaying("idle"));
		Play.Release(KeyCode.W);
		Play.Hold(KeyCode.S);
		// S is held for 0.6 s, longer than W was, before run_backward is checked.
		Play.Wait(0.6f);
		Assert.True(clips.IsPlaying("run_backward"));
		Play.Release(KeyCode.S);
		Play.Key(KeyCode.Space);
		Play.Wait(0.1f);
		Assert.True(clips.IsPlaying("fly_forward"));
		// A further 1.5 s with no input lets the flight end, so idle plays again.
		Play.Wait(1.5f);
		Assert.True(clips.IsPlaying("idle"));

		heroAnimation.Die();
		Play.Wait(0.1f);
		Assert.True(clips.IsPlaying("dying"));
		Assert.False(clips.IsPlaying("idle"));
		Play.Wait(1.5f);
		heroAnimation.Revive();
		// Getting_up is already playing one frame after Revive, and the 1.6 s wait that follows
		// lets it hand back to idle.
		Play.Frame();
		Assert.True(clips.IsPlaying("getting_up"));
		Play.Wait(1.6f);
		Assert.True(clips.IsPlaying("idle"));
	}

	[Fact]
	public void StinqAndThirdPersonAnimationsFollowTheirControllerAndTheSmasherRuns()
	{
		StartLevel();
		FreezeEnemies();
		Stinq stinq = Enemies<Stinq>()[0];
		// The Stinq is reactivated after FreezeEnemies so that its animation runs while the others
		// stay still.
		stinq.gameObject.SetActive(true);
		StinqAnimation stinqAnimation = stinq.GetComponent<StinqAnimation>();
		ThirdPersonController stinqController = stinq.GetComponent<ThirdPersonController>();
		Play.Wait(0.3f);
		Assert.Equal("jump", stinqAnimation.animationName);
		// The controller flags are set directly, and each is checked one frame later: isPunching
		// starts the punch clip and isGotHit changes animationName to gothit.
		stinqController.isPunching = true;
		Play.Frame();
		Assert.True(stinq.animation.IsPlaying("punch"));
		stinqController.isGotHit = true;
		Play.Frame();
		Assert.Equal("gothit", stinqAnimation.animationName);

		// The character carries every clip name the third-person animation is expected to pick, so
		// the component can play any state the test reaches.
		Animation character = Animated("Character", "idle", "walk", "run", "jumpland", "punch", "gothit", "jump", "jumpfall", "jetpackjump", "ledgefall");
		ThirdPersonController controller = character.gameObject.AddComponent<ThirdPersonController>();
		ThirdPersonSimpleAnimation animation = character.gameObject.AddComponent<ThirdPersonSimpleAnimation>();
		Play.Frame();
		Assert.Equal("idle", animation.animationName);
		foreach (float speed in new[] { 1f, 3f })
		{
			Play.Frame();
			// The step per frame is speed / 60, and each speed is compared with walkSpeed to
			// choose whether walk or run is expected.
			character.transform.position += Vector3.forward * speed / 60;
			Play.Frame();
			Assert.Equal(speed < controller.walkSpeed ? "walk" : "run", animation.animationName);
		}
		// Leaving the ground without jumping gives ledgefall, while jumping with capeFlying set
		// gives jetpackjump.
		controller.grounded = false;
		Play.Frame();
		Assert.Equal("ledgefall", animation.animationName);
		controller.jumping = true;
		controller.capeFlying = true;
		Play.Frame();
		Assert.Equal("jetpackjump", animation.animationName);

		Animation smasher = Animated("Smasher", "run");
		smasher.gameObject.AddComponent<DeathSmasherAnimation>();
		Play.Wait(2);
		Assert.True(smasher.IsPlaying("run"));
	}
}
