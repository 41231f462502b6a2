/*
 * Checks the HUD: the value bars' sprites, the countdown timer, floating debug text, the cursor
 * scripts, and the dash and heal keys. Play.Screen lists what was drawn as "[Kind] text" strings,
 * so labels are checked by their text.
 */
using UnityEditor;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	[Fact]
	public void ValueBarsShowLossAndGainBandsThatShrinkAndFlashTheEdgeWhenLow()
	{
		StartLevel();
		FreezeEnemies();
		HealthBar bar = HealthBar.instance;
		float full = bar.valueSprite.width;
		Color edge = bar.backgroundEdgeSprite.color;
		// Dropping 0.3 shrinks the value sprite to 0.7 at once and shows a 0.3 loss band that
		// shrinks to nothing within 1 s.
		bar.Value -= 0.3f;
		Play.Frame();
		Assert.Equal(0.7f * full, bar.valueSprite.width, 2);
		Assert.Equal(0.3f * full, bar.lossSprite.width, 2);
		Play.Wait(1);
		Assert.Equal(0, bar.lossSprite.width, 2);
		// A gain of 0.2 first shows as a 0.2 band while the value sprite stays at 0.7, and within
		// 1 s the value grows to 0.9.
		bar.Value += 0.2f;
		Play.Frame();
		Assert.Equal(0.7f * full, bar.valueSprite.width, 2);
		Assert.Equal(0.2f * full, bar.gainSprite.width, 2);
		Play.Wait(1);
		Assert.Equal(0.9f * full, bar.valueSprite.width, 2);

		bar.Value = 0.1f;
		bool flashed = false;
		for (int frame = 0; frame < 6; frame++)
		{
			Play.Frame();
			// At 0.1 the edge turns black at least once within six frames; back at 0.5 it returns
			// to its first colour.
			flashed |= bar.backgroundEdgeSprite.color == Color.black;
		}
		Assert.True(flashed);
		bar.Value = 0.5f;
		Play.Frame();
		Assert.Equal(edge, bar.backgroundEdgeSprite.color);
		// The smash bar does not flash.
		SmashBar.instance.Value = 0.1f;
		Play.Wait(0.2f);
		Assert.NotEqual(Color.black, SmashBar.instance.backgroundEdgeSprite.color);
	}

	[Fact]
	public void TheTimerCountsDownTwentySecondsThenCallsItsEndOnce()
	{
		Timer timer = new GameObject("Timer").AddComponent<Timer>();
		int ended = 0;
		timer.StartTimer(() => ended++);
		Play.Frame();
		// One frame after starting, the label reads 00:19. After 20 s the end callback has run
		// exactly once and the label is gone.
		Assert.Contains("[Label] 00:19", Play.Screen);
		Play.Wait(20);
		Assert.Equal(1, ended);
		Assert.DoesNotContain(Play.Screen, control => control.StartsWith("[Label] 00:"));
	}

	[Fact]
	public void DebugTextShowsWhatIsInFrontOfTheCameraForItsDuration()
	{
		new GameObject("DebugText").AddComponent<DebugText>();
		Play.Frame();
		DebugText.AddDebugText("ahead", new Vector3(0, 1, 5), 0.5f);
		// Text 20 units behind the camera is not drawn, and the text ahead is shown only until its
		// 0.5 s run out.
		DebugText.AddDebugText("behind", new Vector3(0, 1, -20), 0.5f);
		Play.Frame();
		Assert.Contains("[Label] ahead", Play.Screen);
		Assert.DoesNotContain("[Label] behind", Play.Screen);
		Play.Wait(0.6f);
		Assert.DoesNotContain("[Label] ahead", Play.Screen);
	}

	[Fact]
	public void HideMouseHidesTheCursorOnceAndShowMouseKeepsItFree()
	{
		new GameObject("Hide").AddComponent<HideMouse>();
		Play.Frame();
		Assert.False(Screen.showCursor);
		new GameObject("Show").AddComponent<ShowMouse>();
		// ShowMouse clears a lock that is set after it was added, one frame later, and shows the
		// cursor.
		Screen.lockCursor = true;
		Play.Frame();
		Assert.True(Screen.showCursor);
		Assert.False(Screen.lockCursor);
	}

	[Fact]
	public void TestEffectsDashesOnADoubleTappedForwardAndHealsOnH()
	{
		StartLevel();
		FreezeEnemies();
		ParticleEmitter rush = FPSEffectsController.instance.rushParticles;
		Play.Key(KeyCode.W);
		Play.Wait(0.1f);
		// Two W taps 0.1 s apart start the rush particles within two frames, and they stop within
		// 0.4 s; taps 0.3 s apart start nothing.
		Play.Key(KeyCode.W);
		Play.Frame();
		Play.Frame();
		Assert.True(rush.emit);
		Play.Wait(0.4f);
		Assert.False(rush.emit);
		Play.Key(KeyCode.W);
		Play.Wait(0.3f);
		Play.Key(KeyCode.W);
		Play.Wait(0.05f);
		Assert.False(rush.emit);

		HealthBar.instance.Value = 0.5f;
		Play.Key(KeyCode.H);
		Play.Frame();
		// H heals from 0.5 to between 0.75 and 0.8.
		Assert.InRange(HealthBar.instance.Value, 0.75f, 0.8f);
	}
}
