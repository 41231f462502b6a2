/*
 * Exercises the game's visual effects: gibs, smoke, fire plumes, puffs, shock waves, light
 * flashes, tracer beams, displacement sprites, decals, screen shake, camera zoom and a few
 * particle and animation scripts. The constructor starts a level and freezes enemies before every
 * test, so All<T> finds only the effects that the test makes. Most tests create an effect through
 * the EffectsController static helpers, check it one frame or a short wait later, then wait past
 * its lifetime. The final check is Unity's overloaded == null comparison, which shows the object
 * has been destroyed.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
	/// <summary>
	/// Casts straight down from the given point for up to 100 units against the terrain layer only,
	/// so the hit lands on the ground beneath the point.
	/// </summary>
	static RaycastHit GroundHit(Vector3 above)
	{
		RaycastHit hit;
		Physics.Raycast(above, Vector3.down, out hit, 100, MapController.TerrainLayer);
		return hit;
	}

	public EffectTests()
	{
		StartLevel();
		FreezeEnemies();
	}

	[Fact]
	public void GibsFlyThenFallAwayAndAreThinnedWhenThereAreMany()
	{
		// The static count is reset so that only this test's gibs are counted.
		Gib.gibCount = 0;
		EffectsController.CreateFleshGib(new Vector3(0, 1, 0), Vector3.up * 10, 5, 0.25f, 20, 1, 0.5f);
		Gib[] gibs = All<Gib>();
		Assert.Equal(20, gibs.Length);
		Assert.Equal(20, Gib.gibCount);
		Play.Wait(0.2f);
		// 0.2 s after launching upward at speed 10, every gib is still above its spawn height of
		// 1.
		Assert.All(gibs, gib => Assert.True(gib.transform.position.y > 1));
		Play.Wait(6);
		// After 6 s every gib is gone and the count is back to 0, so each gib lowers the count
		// when it is removed.
		Assert.Empty(All<Gib>());
		Assert.Equal(0, Gib.gibCount);

		// With 100 gibs already counted, a request for 20 makes only 10, which is the thinning the
		// test name refers to.
		Gib.gibCount = 100;
		EffectsController.CreateBloodGib(Vector3.zero, Vector3.up, 5, 0.25f, 20, 1, 0.5f);
		Assert.Equal(10, All<Gib>().Length);
	}

	[Fact]
	public void SmokePlumesAndExplosionSmokeBurnToSmokeAndGo()
	{
		EffectsController.CreateSmokeBall(new Vector3(0, 1, 0), 1, 1, 1, true);
		SmokeObject ball = All<SmokeObject>().Single();
		Play.Frame();
		// The colour is recorded one frame in. By 0.5 s both the colour and the scale have
		// changed, and by 1.1 s the ball is destroyed.
		Color hot = ball.renderer.material.color;
		Play.Wait(0.5f);
		Assert.NotEqual(hot, ball.renderer.material.color);
		Assert.True(ball.transform.localScale.x > 0.5f);
		Play.Wait(0.6f);
		Assert.True(ball == null);

		EffectsController.MakeFirePlumes(new Vector3(0, 1, 0), Vector3.up * 35, 55, 3);
		EffectsController.CreateExplosionSmoke(new Vector3(0, 1, 0), 0.7f, 1.1f);
		// The plumes exist at once. By 0.3 s one of them has left a FireyBall smoke, and after 2 s
		// more the plumes and the explosion smoke are gone.
		Assert.Equal(3, All<FirePlume>().Length);
		Play.Wait(0.3f);
		Assert.Contains(All<SmokeObject>(), smoke => smoke.name == "FireyBall(Clone)");
		Play.Wait(2);
		Assert.Empty(All<FirePlume>());
		Assert.Empty(All<ExplosionSmoke>());
	}

	[Fact]
	public void PuffsAndDelayedShockWavesPlayTheirAnimationThenGo()
	{
		// The puff sits on the terrain point under (0, 5, 0), and the 2 argument becomes the speed
		// of its Puff clip.
		EffectsController.CreateShroomPuff(GroundHit(new Vector3(0, 5, 0)), 1, 2, Color.yellow);
		MeshPuff puff = All<MeshPuff>().Single();
		Play.Wait(0.2f);
		Assert.Equal(2, puff.anim["Puff"].speed);
		Assert.True(puff.anim.IsPlaying("Puff"));
		Assert.NotEqual(Color.white, puff.renderer.material.GetColor("_Color"));
		Play.Wait(0.2f);
		// The puff is destroyed within 0.4 s, once its clip has played.
		Assert.True(puff == null);

		EffectsController.CreateShockWaveRing(Vector3.zero, 4, 10, 0.2f, 0, 0.3f);
		PuffWave[] waves = All<PuffWave>();
		// The ring makes 10 PuffWave objects at once. None has made its MeshPuff after one frame,
		// but all 10 have after 0.25 s, together with gibs, and the waves are gone after a further
		// second.
		Assert.Equal(10, waves.Length);
		Play.Frame();
		Assert.Empty(All<MeshPuff>());
		Play.Wait(0.25f);
		Assert.Equal(10, All<MeshPuff>().Length);
		Assert.NotEmpty(All<Gib>());
		Play.Wait(1);
		Assert.Empty(All<PuffWave>());
	}

	[Fact]
	public void FlashesTracerBeamsAndRingsFadeOutAndGo()
	{
		EffectsController.CreateLightFlash(new Vector3(1, 2, 3), Color.yellow);
		// The flash uses the first entry of the controller's fadeLights list.
		FadeLight flash = EffectsController.instance.fadeLights[0];
		Assert.True(flash.gameObject.activeSelf);
		Assert.Equal(Color.yellow, flash.light.color);
		Play.Wait(0.05f);
		Assert.InRange(flash.light.intensity, 0.1f, 0.9f);
		Play.Wait(0.1f);
		// 0.05 s in, the intensity is partway faded. By 0.15 s the light is deactivated rather
		// than destroyed, so it stays in the list.
		Assert.False(flash.gameObject.activeSelf);

		EffectsController.CreateTracerBeam(Vector3.zero, new Vector3(0, 0, 10), 0.5f, Color.red);
		TracerBeam beam = All<TracerBeam>().Single();
		// The beam is centred at the midpoint of its two ends and scaled along z to their
		// distance: from 0 to 10 that gives z 5 and length 10.
		Assert.Equal(new Vector3(0, 0, 5), beam.transform.position);
		Assert.Equal(10, beam.transform.localScale.z);
		Play.Wait(0.1f);
		Assert.True(beam.transform.localScale.x < 0.5f);
		Play.Wait(0.15f);
		Assert.True(beam == null);

		EffectsController.CreateDisplacementRing(new Vector3(0, 1, 0), 0.5f, 5, 35, 0.05f);
		GrowSprite ring = All<GrowSprite>().Single();
		// The ring starts hidden and shows after 0.1 s. By 0.45 s it has grown wider than 20 with
		// alpha below 0.5, and by 0.65 s it is destroyed.
		Assert.False(ring.renderer.enabled);
		Play.Wait(0.1f);
		Assert.True(ring.renderer.enabled);
		Play.Wait(0.35f);
		Sprite sprite = ring.GetComponent<Sprite>();
		Assert.True(sprite.width > 20);
		Assert.True(sprite.color.a < 0.5f);
		Play.Wait(0.2f);
		Assert.True(ring == null);

		EffectsController.CreateDisplacementBlob(new Vector3(4, 1, 2), 0.5f, 5, 35, 0.05f);
		// A blob is placed at exactly the position it is given.
		Assert.Equal(new Vector3(4, 1, 2), All<GrowSprite>().Single().transform.position);
	}

	[Fact]
	public void GlowingDecalsFadeAndTheOldestGoPastTheCap()
	{
		SimpleDecalSystem system = (SimpleDecalSystem)UnityEngine.Object.FindObjectOfType(typeof(SimpleDecalSystem));
		// Lowering the cap to 3 means that four more decals push the first one out.
		system.decalMax = 3;
		RaycastHit hit = GroundHit(new Vector3(0, 5, 0));
		SimpleDecalSystem.AddDecal(hit, DecalType.GlowHole, Color.yellow, Color.red);
		FlareDecal first = All<FlareDecal>().Single();
		Assert.Equal(Color.yellow, first.glowSprite.color);
		Play.Wait(1.5f);
		// The glow starts at the first colour given, and by 1.5 s its green channel has faded
		// below 0.9.
		Assert.True(first.glowSprite.color.g < 0.9f);
		for (int i = 0; i < 4; i++)
		{
			SimpleDecalSystem.AddDecal(hit, DecalType.GlowHole);
		}
		Play.Wait(0.1f);
		Assert.Equal(3, All<FlareDecal>().Length);
		// After four more decals only 3 remain, and the first (the oldest) is the one destroyed.
		Assert.True(first == null);
	}

	[Fact]
	public void ARocketTrailLeavesASmokeBallEveryQuarterUnit()
	{
		RocketTrail trail = new GameObject("Trail").AddComponent<RocketTrail>();
		// The first frame lets the trail note its start. Moving 2 units in one frame then gives 8
		// smoke balls, one for each quarter unit.
		Play.Frame();
		trail.transform.position = new Vector3(0, 0, 2);
		Play.Frame();
		Assert.Equal(8, All<SmokeObject>().Length);
	}

	[Fact]
	public void ScreenShakeAndTheOverlayComeAndSettle()
	{
		Transform eye = Player.localPlayer.hero.eyeCamera.transform;
		ScreenShake.Shake(1, 1, 1, eye.position);
		// A shake from beyond 80 units neither moves the view nor stops the running one.
		ScreenShake.Shake(1, 1, 1, eye.position + Vector3.forward * 100);
		Play.Wait(0.1f);
		// The eye camera is offset while the near shake runs and is back to zero after 1.1 s.
		Assert.NotEqual(Vector3.zero, eye.localPosition);
		Play.Wait(1);
		Assert.Equal(Vector3.zero, eye.localPosition);

		ScreenOverlayEffect overlay = FPSEffectsController.instance.displacementOverlay;
		Sprite sprite = overlay.GetComponent<Sprite>();
		// The texture offset is recorded so the test can see that the distortion scrolls the
		// overlay.
		float pixel = sprite.lowerLeftPixel.y;
		FPSEffectsController.DistortCamera(0.8f, 1);
		Play.Wait(0.3f);
		Assert.True(overlay.renderer.enabled);
		Assert.True(sprite.color.a > 0);
		Assert.True(sprite.lowerLeftPixel.y > pixel);
		Play.Wait(0.6f);
		// By 0.9 s the overlay is hidden again.
		Assert.False(overlay.renderer.enabled);
	}

	[Fact]
	public void SortOfFollowCentresItselfAndZoomsAllItsCameras()
	{
		SortOfFollow follow = new GameObject("Follow").AddComponent<SortOfFollow>();
		follow.mainCamera = follow.gameObject.AddComponent<Camera>();
		follow.displacementCamera = new GameObject("Displacement").AddComponent<Camera>();
		follow.backGroundCamera = new GameObject("Background").AddComponent<Camera>();
		// The position is already set before any frame runs, as soon as the component is added.
		Assert.Equal(new Vector3(256, 196, 0), follow.transform.position);
		SortOfFollow.SetZoomLevel(0.5f);
		// A zoom of 0.5 gives an orthographic size of 64 on all three cameras, and it applies at
		// once with no frame needed.
		Assert.Equal(64, follow.mainCamera.orthographicSize);
		Assert.Equal(64, follow.displacementCamera.orthographicSize);
		Assert.Equal(64, follow.backGroundCamera.orthographicSize);
	}

	[Fact]
	public void AStrobingWallFlashesScattersTheParticlesShakesAndRestartsTheMusic()
	{
		ParticleEmitter emitter = new GameObject("Particles").AddComponent<ParticleEmitter>();
		emitter.emit = false;
		emitter.gameObject.AddComponent<RandomParticles>();
		// A single particle is emitted far outside the range; after ten frames its x lies within
		// ±54, so RandomParticles has moved it.
		emitter.Emit(new Vector3(500, 500, 500), Vector3.zero, 1, 100, Color.white);
		StrobingWall wall = new GameObject("Wall").AddComponent<StrobingWall>();
		// The materials are named and shader-less, so the renderer's material name shows which one
		// the wall has set.
		wall.material1 = new Material((Shader)null) { name = "One" };
		wall.material2 = new Material((Shader)null) { name = "Two" };
		wall.materialOrig = new Material((Shader)null) { name = "Orig" };
		wall.gameObject.AddComponent<Renderer>().material = wall.materialOrig;
		AudioSource music = GameObject.Find("Music").audio;
		// The music is stopped first so that isPlaying shows the wall has restarted it.
		music.Stop();
		string[] seen = new string[10];
		for (int i = 0; i < seen.Length; i++)
		{
			Play.Frame();
			seen[i] = wall.renderer.material.name;
		}
		Assert.Contains("One", seen);
		Assert.Contains("Two", seen);
		Assert.True(music.isPlaying);
		Assert.InRange(emitter.particles[0].position.x, -54, 54);
	}

	[Fact]
	public void MoreParticlesRampsItsEmissionUpAndRotateSpins()
	{
		ParticleEmitter emitter = new GameObject("Particles").AddComponent<ParticleEmitter>();
		emitter.gameObject.AddComponent<MoreParticles>();
		Rotate rotate = emitter.gameObject.AddComponent<Rotate>();
		Play.Frame();
		// One frame in, the minimum emission is about 0.1. After 2 s the minimum is about 2 and
		// the maximum about 4.
		Assert.InRange(emitter.minEmission, 0.1f, 0.2f);
		Play.Wait(2);
		Assert.InRange(emitter.minEmission, 2, 2.2f);
		Assert.InRange(emitter.maxEmission, 4, 4.2f);
		Assert.NotEqual(Quaternion.identity, rotate.transform.rotation);
	}

	[Fact]
	public void SimpleFireLightsItsFlamesInTurnAndPutsOutTheSpentOnes()
	{
		SimpleFire fire = new GameObject("Fire").AddComponent<SimpleFire>();
		fire.fires = new Animation[3];
		for (int i = 0; i < 3; i++)
		{
			fire.fires[i] = Animated("Flame" + i, "Burn");
			fire.fires[i].transform.parent = fire.transform;
		}
		Play.Frame();
		// One frame in, every flame is inactive, and by 0.5 s at least one is active and playing
		// Burn.
		Assert.All(fire.fires, flame => Assert.False(flame.gameObject.activeSelf));
		Play.Wait(0.5f);
		Assert.Contains(fire.fires, flame => flame.gameObject.activeSelf && flame.IsPlaying("Burn"));
		// A flame whose clip has ended is put out before it is lit again.
		bool putOut = false;
		// Over 120 frames, the test watches for any flame that goes from active to inactive
		// between two frames.
		for (int frame = 0; frame < 120; frame++)
		{
			bool[] before = fire.fires.Select(flame => flame.gameObject.activeSelf).ToArray();
			Play.Frame();
			putOut |= Enumerable.Range(0, 3).Any(i => before[i] && !fire.fires[i].gameObject.activeSelf);
		}
		Assert.True(putOut);
	}
}
