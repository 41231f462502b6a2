/*
 * Builds every scene of the game in code and hands each builder to Play.AddScene under its scene
 * name. BuildTitle serves the title, and the single BuildLevel serves every name in
 * LevelSelectionController.Levels, so all levels share one layout. The builders create root
 * objects through Make, attach components and wire their fields to each other. The effects
 * controller gets prefab components loaded from Resources and child particle emitters, the value
 * bars get the orthographic UI camera, and the test effects get the health bar. Describe runs
 * after a build and lists each active root object with its position and, where present, its health
 * or bar value.
 */
using System.Text;
using UnityEditor;
using UnityEngine;

/// <summary>
/// The scenes of the build, made in code: the title scene, then one level scene for each name in
/// LevelSelectionController's list. Art is blank placeholders.
/// </summary>
public static class Scenes
{
	public const string Title = "Title";

	public static void Register()
	{
		Play.AddScene(Title, BuildTitle);
		// Every level name maps to the same builder, so the levels differ only by their names.
		foreach (string level in LevelSelectionController.Levels)
		{
			Play.AddScene(level, BuildLevel);
		}
	}

	/// <summary>
	/// The parent is set before the local position, so the position is measured in the parent's
	/// space; with no parent the object is a root and the position is its world position.
	/// </summary>
	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	static void BuildTitle()
	{
		GameObject camera = Make("Main Camera", new Vector3(0, 1, -10));
		// The MainCamera tag is what Unity's Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		MainMenu menu = Make("MainMenu", new Vector3(0, 3, 0)).AddComponent<MainMenu>();
		// The as cast leaves the field null, rather than throwing, when Resources holds no
		// GameObject under that name.
		menu.networkControllerPrefab = Resources.Load("NetworkController") as GameObject;
		menu.MenuSkin = new GUISkin { name = "MenuSkin" };
		menu.MenuSkin2 = new GUISkin { name = "MenuSkin2" };
	}

	static T Prefab<T>(string path) where T : Component
	{
		// Returns the component on the loaded prefab asset itself, not on an instance of it; a
		// missing prefab makes the as cast give null, and GetComponent then throws a
		// NullReferenceException.
		return (Resources.Load(path) as GameObject).GetComponent<T>();
	}

	static void Box(string name, string layer, Vector3 position, Vector3 size)
	{
		GameObject box = Make(name, position);
		// NameToLayer gives -1 for a layer name the project does not define, and -1 is not a valid
		// layer, so both Terrain and PlayerBoundaries must exist among the project's layers.
		box.layer = LayerMask.NameToLayer(layer);
		// The collider is centred on the object and sized in its local space, so a box at height y
		// with height h spans from y - h/2 to y + h/2.
		box.AddComponent<BoxCollider>().size = size;
	}

	static void Spawn(SpawnPoint.Types type, Vector3 position)
	{
		// The name comes from the enum value: for example, Player gives PlayerSpawnPoint and
		// AirEnemy gives AirEnemySpawnPoint.
		Make(type + "SpawnPoint", position).AddComponent<SpawnPoint>().type = type;
	}

	static ParticleEmitter Emitter(string name, Transform parent)
	{
		// With emit off, the emitter spawns nothing on its own; energy is the particle lifetime in
		// seconds, here between 0.3 and 0.8.
		ParticleEmitter emitter = Make(name, Vector3.zero, parent).AddComponent<ParticleEmitter>();
		emitter.emit = false;
		emitter.minEnergy = 0.3f;
		emitter.maxEnergy = 0.8f;
		return emitter;
	}

	static Sprite Sprite(string name, Transform parent)
	{
		return Make(name, Vector3.zero, parent).AddComponent<Sprite>();
	}

	static T Bar<T>(string name, Camera uiCamera, float y) where T : ValueBar
	{
		// Each bar is a root at x -4, the given y and z 1; its five sprites are children placed at
		// the bar's own position.
		T bar = Make(name, new Vector3(-4, y, 1)).AddComponent<T>();
		bar.uiCamera = uiCamera;
		bar.valueSprite = Sprite("Value", bar.transform);
		bar.lossSprite = Sprite("Loss", bar.transform);
		bar.gainSprite = Sprite("Gain", bar.transform);
		bar.backgroundSprite = Sprite("Background", bar.transform);
		bar.backgroundEdgeSprite = Sprite("BackgroundEdge", bar.transform);
		return bar;
	}

	/// <summary>
	/// A walled 100 by 100 field: the players start at its north end, the enemies at its south end.
	/// </summary>
	static void BuildLevel()
	{
		// Terrain is centred at y -0.5 with height 1, so its top is exactly y 0 and it spans -50
		// to 50 on x and z; the rock at y 2 with height 4 spans 0 to 4, so it stands on the
		// ground.
		Box("Terrain", "Terrain", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		Box("Rock", "Terrain", new Vector3(20, 2, 0), new Vector3(6, 4, 6));
		// Each wall is centred at y 10 with height 20, so it spans y 0 to 20, and it sits at plus
		// or minus 50, the terrain's edge; north is +z.
		Box("NorthWall", "PlayerBoundaries", new Vector3(0, 10, 50), new Vector3(100, 20, 1));
		Box("SouthWall", "PlayerBoundaries", new Vector3(0, 10, -50), new Vector3(100, 20, 1));
		Box("EastWall", "PlayerBoundaries", new Vector3(50, 10, 0), new Vector3(1, 20, 100));
		Box("WestWall", "PlayerBoundaries", new Vector3(-50, 10, 0), new Vector3(1, 20, 100));
		// Players start at z 20 toward the north wall, ground enemies at z -20 and -25 toward the
		// south, and the air enemy 12 units up at z -30.
		Spawn(SpawnPoint.Types.Player, new Vector3(-5, 0, 20));
		Spawn(SpawnPoint.Types.Player, new Vector3(5, 0, 20));
		Spawn(SpawnPoint.Types.Enemy, new Vector3(-15, 0, -20));
		Spawn(SpawnPoint.Types.Enemy, new Vector3(0, 0, -25));
		Spawn(SpawnPoint.Types.Enemy, new Vector3(15, 0, -20));
		Spawn(SpawnPoint.Types.AirEnemy, new Vector3(0, 12, -30));

		Make("MapController", Vector3.zero).AddComponent<MapController>();
		HeroController heroes = Make("HeroController", Vector3.zero).AddComponent<HeroController>();
		// StinqTarget is made as a separate root at the origin, not as a child of the
		// HeroController.
		heroes.stinqTarget = Make("StinqTarget", Vector3.zero).transform;
		Make("EnemyController", Vector3.zero).AddComponent<EnemyController>();
		Make("WaveController", Vector3.zero).AddComponent<WaveController>();
		Make("ProjectileController", Vector3.zero).AddComponent<ProjectileController>();
		Make("GameController", Vector3.zero).AddComponent<GameController>();

		// The effects fields are filled with components taken from prefab assets under
		// Resources/Effects, and with emitters made as children of the controller.
		EffectsController effects = Make("EffectsController", Vector3.zero).AddComponent<EffectsController>();
		effects.tracerBeamPrefab = Prefab<TracerBeam>("Effects/TracerBeam");
		effects.displacementBlob = Prefab<GrowSprite>("Effects/DisplacementBlob");
		effects.displacementRing = Prefab<GrowSprite>("Effects/DisplacementRing");
		effects.bulletPuffPrefab = Prefab<MeshPuff>("Effects/BulletPuff");
		effects.shroomPuffPrefab = Prefab<MeshPuff>("Effects/ShroomPuff");
		effects.shockPuffPrefab = Prefab<PuffWave>("Effects/ShockPuff");
		effects.stoneGibPrefab = Prefab<Gib>("Effects/StoneGib");
		effects.fleshGibPrefab = Prefab<Gib>("Effects/FleshGib");
		effects.bloodGibPrefab = Prefab<Gib>("Effects/BloodGib");
		effects.smokeBallPrefab = Prefab<SmokeObject>("Effects/SmokeBall");
		effects.fireyBallPrefab = Prefab<SmokeObject>("Effects/FireyBall");
		effects.purpleBallPrefab = Prefab<SmokeObject>("Effects/PurpleBall");
		effects.explosionSmokePrefab = Prefab<ExplosionSmoke>("Effects/ExplosionSmoke");
		effects.explosionSmokePurplePrefab = Prefab<ExplosionSmoke>("Effects/ExplosionSmokePurple");
		effects.firePlumePrefab = Prefab<FirePlume>("Effects/FirePlume");
		effects.purplePlumePrefab = Prefab<FirePlume>("Effects/PurplePlume");
		effects.crapBloodEffect = Prefab<ParticleSystem>("Effects/CrapBlood");
		effects.tracerParticles = Emitter("Tracers", effects.transform);
		effects.sparkParticles = Emitter("Sparks", effects.transform);
		effects.sparkPurpleParticles = Emitter("PurpleSparks", effects.transform);
		effects.bloodParticles = Emitter("Blood", effects.transform);
		effects.bloodEmitterSmall = Emitter("BloodSmall", effects.transform);
		effects.bloodEmitterBig = Emitter("BloodBig", effects.transform);
		effects.bloodEmitterBigger = Emitter("BloodBigger", effects.transform);
		effects.fireEmitterSmall = Emitter("FireSmall", effects.transform);
		effects.fireEmitterBig = Emitter("FireBig", effects.transform);
		// Two flash lights are made; each gets its Light before its FadeLight and is then
		// deactivated, so neither shows until something enables it.
		effects.fadeLights = new FadeLight[2];
		for (int i = 0; i < effects.fadeLights.Length; i++)
		{
			GameObject flash = Make("Flash" + i, Vector3.zero, effects.transform);
			flash.AddComponent<Light>();
			effects.fadeLights[i] = flash.AddComponent<FadeLight>();
			flash.SetActive(false);
		}
		SimpleDecalSystem decals = Make("SimpleDecalSystem", Vector3.zero).AddComponent<SimpleDecalSystem>();
		decals.decalBulletHole = Prefab<SimpleDecal>("Effects/BulletHole");
		decals.decalFlareHole = Prefab<SimpleDecal>("Effects/FlareHole");

		// The UI camera sits 100 units below the level, well clear of the 0 to 20 height the walls
		// cover, and it draws orthographically.
		Camera uiCamera = Make("UI Camera", new Vector3(0, -100, 0)).AddComponent<Camera>();
		uiCamera.orthographic = true;
		FPSEffectsController fpsEffects = Make("FPSEffectsController", Vector3.zero).AddComponent<FPSEffectsController>();
		// As a child of the UI camera, the overlay's (0, 0, 2) is relative to that camera, which
		// places it 2 units in front of it: at world (0, -100, 2) while the camera stays unrotated
		// and unscaled.
		GameObject overlay = Make("DisplacementOverlay", new Vector3(0, 0, 2), uiCamera.transform);
		overlay.AddComponent<Sprite>();
		overlay.AddComponent<Renderer>().material = new Material((Shader)null) { name = "DisplacementOverlay" };
		fpsEffects.displacementOverlay = overlay.AddComponent<ScreenOverlayEffect>();
		fpsEffects.rushParticles = Emitter("RushParticles", fpsEffects.transform);
		// The health bar at y -3.5 sits half a unit below the smash bar at y -3; it is kept in a
		// variable so TestEffects can be given it below.
		HealthBar health = Bar<HealthBar>("HealthBar", uiCamera, -3.5f);
		health.flashWhenLow = true;
		Bar<SmashBar>("SmashBar", uiCamera, -3f);
		// The crosshair is a root at (0, 0, 1), not a child of the UI camera.
		GameObject crossHair = Make("CrossHair", new Vector3(0, 0, 1));
		crossHair.AddComponent<Renderer>();
		crossHair.AddComponent<CrossHair>();

		ChatController chat = Make("ChatController", Vector3.zero).AddComponent<ChatController>();
		chat.skin = new GUISkin { name = "ChatSkin" };
		chat.colors = new Color[] { Color.red, Color.green, Color.cyan, Color.yellow };
		TestEffects testEffects = Make("TestEffects", Vector3.zero).AddComponent<TestEffects>();
		testEffects.healthBar = health;
		AudioSource music = Make("Music", Vector3.zero).AddComponent<AudioSource>();
		music.clip = new AudioClip { name = "Music", length = 120 };
		music.loop = true;
	}

	/// <summary>
	/// The active objects at the top of the scene: name, position, and what a player sees of them.
	/// </summary>
	public static string Describe()
	{
		StringBuilder text = new StringBuilder();
		// FindObjectsOfType returns only active objects, and the parent check keeps only roots, so
		// children such as bar sprites, emitters and flash lights are never listed.
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (go.transform.parent != null)
			{
				continue;
			}
			text.Append(go.name + " " + go.transform.position);
			HostedEntity entity = go.GetComponent<HostedEntity>();
			if (entity != null)
			{
				text.Append(" health " + entity.health);
			}
			ValueBar bar = go.GetComponent<ValueBar>();
			if (bar != null)
			{
				// The value is printed with two decimals; for example, 0.5 prints as 0.50.
				text.Append(" value " + bar.Value.ToString("0.00"));
			}
			// Each object takes one line, in the order FindObjectsOfType returns them.
			text.AppendLine();
		}
		return text.ToString();
	}
}
