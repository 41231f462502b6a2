/*
 * Central spawner for visual effects. One scene instance registers itself in Awake. Helpers,
 * mostly static, read its prefab and emitter fields to instantiate puffs, gibs, smoke, plumes,
 * beams and projectors, or to emit legacy particles. Helpers feed each other: a shotgun hit emits
 * tracers, then CreateHit adds a decal, sparks and a puff. Gibs, shock waves, plumes and blood
 * sprays share one layout: count items spaced evenly round a circle in the XZ plane, with the ring
 * turned by a random start angle. Spawned objects are configured right after Instantiate, before
 * their own Start runs, so fields set here are in place for their first frame.
 */
using System;
using UnityEngine;

public class EffectsController : MonoBehaviour {

	public ParticleSystem crapBloodEffect;

	/// <summary>
	/// Set by the most recent Awake. Every static helper dereferences it, so none may run before an
	/// EffectsController has awoken.
	/// </summary>
	public static EffectsController instance;

	public TracerBeam tracerBeamPrefab;
	public ParticleEmitter tracerParticles;
	public ParticleEmitter sparkParticles;
	public ParticleEmitter sparkPurpleParticles;
	public ParticleEmitter bloodParticles;
	/// <summary>
	/// Pool used by CreateLightFlash. An entry is free while its GameObject is inactive.
	/// </summary>
	public FadeLight[] fadeLights;

	public GrowSprite displacementBlob;
	public GrowSprite displacementRing;

	public MeshPuff bulletPuffPrefab;
	public MeshPuff shroomPuffPrefab;
	public PuffWave shockPuffPrefab;


	public Gib stoneGibPrefab;
	public Gib fleshGibPrefab;
	public Gib bloodGibPrefab;

	public SmokeObject smokeBallPrefab;
	public SmokeObject fireyBallPrefab;
	public SmokeObject purpleBallPrefab;
	public ExplosionSmoke explosionSmokePrefab;
	public ExplosionSmoke explosionSmokePurplePrefab;



	/// <summary>
	/// Both arrays must be non-empty when MakeBloodSpray or MakeScorchMark run, because they pick
	/// an element with Random.Range(0, Length).
	/// </summary>
	public Projector[] bloodProjectorPrefabs;
	public Projector[] scorchMarkPrefabs;
	/// <summary>
	/// These emitters are split by particle size. MakeBloodParticle and MakeFireParticle route each
	/// particle to one of them by the size it is given.
	/// </summary>
	public ParticleEmitter bloodEmitterSmall;
	public ParticleEmitter bloodEmitterBig;
	public ParticleEmitter bloodEmitterBigger;
	public ParticleEmitter fireEmitterSmall;
	public ParticleEmitter fireEmitterBig;

	public FirePlume firePlumePrefab;
	public FirePlume purplePlumePrefab;

    public GameObject BulletHitPrefab;
    public GameObject RocketHit;
    public GameObject BloodSplat;

	public static EffectsController GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		// Prepares SimpleMath's tables at startup, before the ring helpers below call
		// SimpleMath.Point2OnCircle.
		SimpleMath.SetupLookupTables();
	}
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Restarts the first inactive light in the pool; if all are active, no flash appears.
	/// </summary>
	public static void CreateLightFlash(Vector3 pos, Color color)
	{
		for(int i=0;i<instance.fadeLights.Length;i++)
		{
			if(!instance.fadeLights[i].gameObject.activeSelf)
			{
				// The flash fades over 0.1 seconds. FadeLight then deactivates itself, which
				// returns it to the pool.
				instance.fadeLights[i].Restart(pos,color,0.1f);
				return;
			}
		}
	}

	public static void CreateBulletHitPuff(RaycastHit hit, float scale, Color color)
	{
		MeshPuff wisp = Instantiate(instance.bulletPuffPrefab, hit.point, Quaternion.identity) as MeshPuff;
		// Turns the puff's forward axis along the surface normal.
		wisp.transform.LookAt(hit.point + hit.normal, Vector3.up);
	}

	public static void CreateShroomPuff(RaycastHit hit, float scale, float speed, Color color)
	{
		MeshPuff wisp = Instantiate(instance.shroomPuffPrefab, hit.point, Quaternion.identity) as MeshPuff;
		wisp.transform.LookAt(hit.point + hit.normal, Vector3.up);

		wisp.transform.localScale = Vector3.one * scale;
		// A speed of zero or less keeps the prefab's own animSpeed.
		if(speed > 0) wisp.animSpeed = speed;
	}

	public static void CreateTracerBeam(Vector3 origin, Vector3 hitPoint, float beamWidth, Color beamColor)
	{
		float distance = (hitPoint - origin).magnitude;
		// Derives the beam length from the endpoints and hands off to the overload that takes it.
		EffectsController.CreateTracerBeam(origin, hitPoint, distance, beamWidth, beamColor);
	}

	public static void CreateTracerBeam(Vector3 origin, Vector3 hitPoint, float distance, float beamWidth, Color beamColor)
	{
		TracerBeam beam = Instantiate(instance.tracerBeamPrefab) as TracerBeam;

		// Centred at the midpoint, with z scale equal to the length, and facing hitPoint, the beam
		// stretches along its forward axis. For example, origin (0,0,0) and hit (0,0,10) give
		// position (0,0,5) and scale (w,w,10).
		beam.transform.position = (hitPoint + origin)/2;
		beam.transform.localScale = new Vector3(beamWidth,beamWidth,distance);
		beam.transform.LookAt(hitPoint,Vector3.up);
		beam.SetColor(beamColor);
	}

	public static void CreateDisplacementBlob(Vector3 pos, float life, float startSize, float endSize, float delay)
	{
		GrowSprite blob = Instantiate(instance.displacementBlob, pos, Quaternion.identity) as GrowSprite;

		// Faces the main camera so the sprite is seen face-on. Camera.main must exist, meaning a
		// camera tagged MainCamera, or this dereferences null.
		blob.transform.LookAt(Camera.main.transform.position, Vector3.up);

		blob.Restart(life,startSize,endSize, true, delay);
	}

	public static void CreateDisplacementRing(Vector3 pos, float life, float startSize, float endSize, float delay)
	{
		GrowSprite ring = Instantiate(instance.displacementRing, pos, Quaternion.identity) as GrowSprite;

		ring.transform.LookAt(Camera.main.transform.position, Vector3.up);

		ring.Restart(life, startSize, endSize, true, delay);
	}

	public static void CreateSparks(Vector3 pos, Vector3 velocity, float randomForce, int count)
	{
		for(int i=0;i<count;i++)
		{
			// Each spark gets the base velocity plus a random vector inside a sphere of radius
			// randomForce. Its size and lifetime are drawn uniformly between the emitter's own min
			// and max settings.
			instance.sparkParticles.Emit(pos, velocity + UnityEngine.Random.insideUnitSphere * randomForce, Mathf.Lerp(instance.sparkParticles.minSize,instance.sparkParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.sparkParticles.minEnergy,instance.sparkParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public static void CreatePurpleSparks(Vector3 pos, Vector3 velocity, float randomForce, int count)
	{
		for(int i=0;i<count;i++)
		{
			// Same spread as CreateSparks, but through the purple spark emitter.
			instance.sparkPurpleParticles.Emit(pos, velocity + UnityEngine.Random.insideUnitSphere * randomForce, Mathf.Lerp(instance.sparkPurpleParticles.minSize,instance.sparkPurpleParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.sparkPurpleParticles.minEnergy,instance.sparkPurpleParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public static void CreateShotgunBlood(RaycastHit hit, int count)
	{
		for(int i=0;i<count;i++)
		{
			// Blood sprays upward (5) and out of the surface (8), plus up to 8 of random scatter,
			// so it clears the hit surface.
			instance.bloodParticles.Emit(hit.point, Vector3.up * 5 + hit.normal * 8 + UnityEngine.Random.insideUnitSphere * 8, Mathf.Lerp(instance.bloodParticles.minSize,instance.bloodParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.bloodParticles.minEnergy,instance.bloodParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public static void CreateChainsawBlood(Vector3 pos, Vector3 direction, int count)
	{
		for(int i=0;i<count;i++)
		{
			// direction is added unscaled. The upward bias and random scatter match
			// CreateShotgunBlood.
			instance.bloodParticles.Emit(pos, Vector3.up * 5 + direction + UnityEngine.Random.insideUnitSphere * 8, Mathf.Lerp(instance.bloodParticles.minSize,instance.bloodParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.bloodParticles.minEnergy,instance.bloodParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public void CreateBlood(Vector3 pos, Vector3 velocity, float randomForce, int count)
	{
		for(int i=0;i<count;i++)
		{
			// Reads emitters through the static instance, not this, so it acts on the registered
			// controller whatever object it is called on.
			instance.bloodParticles.Emit(pos, velocity + UnityEngine.Random.insideUnitSphere * randomForce, Mathf.Lerp(instance.bloodParticles.minSize,instance.bloodParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.bloodParticles.minEnergy,instance.bloodParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public static void CreateTracers(Vector3 pos, Vector3 velocity, float randomForce, int count)
	{
		for(int i=0;i<count;i++)
		{
			instance.tracerParticles.Emit(pos, velocity + UnityEngine.Random.insideUnitSphere * randomForce, Mathf.Lerp(instance.tracerParticles.minSize,instance.tracerParticles.maxSize, UnityEngine.Random.value), Mathf.Lerp(instance.tracerParticles.minEnergy,instance.tracerParticles.maxEnergy, UnityEngine.Random.value), Color.white);
		}
	}

	public void CreateShotgunHit(Ray ray, RaycastHit hit)
	{
		// Random.Range with int bounds excludes the upper one, so 2 or 3 tracers are emitted.
		int count = UnityEngine.Random.Range(2,4);
		for(int i=0;i<count;i++)
		{
			// One random p ties each tracer's speed (50 to 300), scatter (0 to 17) and lifetime
			// together, so faster tracers also live longer. For example, p = 0.5 gives speed 175.
			// Size and lifetime ranges come from sparkParticles even though the tracer emitter
			// does the emitting.
			float p = UnityEngine.Random.value;
			instance.tracerParticles.Emit(ray.origin,
			                              ray.direction * (50 + p * 250) + UnityEngine.Random.insideUnitSphere * 17 * p,
				                          Mathf.Lerp(instance.sparkParticles.minSize,instance.sparkParticles.maxSize, UnityEngine.Random.value),
			                              Mathf.Lerp(instance.sparkParticles.minEnergy,instance.sparkParticles.maxEnergy, p),
			                              Color.white);
		}
		// Impact effects follow, without the displacement ring.
		instance.CreateHit(ray, hit, false);
	}

	public void CreateShotgunMiss(Transform transform, Ray ray)
	{
		// Same 2-or-3 tracer burst as CreateShotgunHit, with no impact effects.
		int count = UnityEngine.Random.Range(2,4);
		for(int i=0;i<count;i++)
		{
			float p = UnityEngine.Random.value;
			instance.tracerParticles.Emit(ray.origin,
			                              ray.direction * (50 + p * 250) + UnityEngine.Random.insideUnitSphere * 17 * p,
				                          Mathf.Lerp(instance.sparkParticles.minSize,instance.sparkParticles.maxSize, UnityEngine.Random.value),
			                              Mathf.Lerp(instance.sparkParticles.minEnergy,instance.sparkParticles.maxEnergy, p),
			                              Color.white);
		}
	}

	
	protected void CreateHit(Ray ray, RaycastHit hit, bool displacement)
	{
		SimpleDecalSystem.AddDecal(hit, DecalType.GlowHole);

		// Multiplying two uniform values biases the scale low: it spans 0.4 to 2.4 but averages
		// 0.9. For example, 0.5 and 0.5 give 0.9, so sparks leave at 14.4 along the normal.
		float scaleM = 0.4f + UnityEngine.Random.value * UnityEngine.Random.value * 2;
		// Twenty sparks, with speed and scatter both scaled by scaleM.
		CreateSparks(hit.point, hit.normal*16*scaleM + Vector3.up * 4*scaleM, 12 * scaleM, 20);
		if(displacement) CreateDisplacementRing(hit.point, 0.4f, 2, 20, 0.15f);
		CreateShroomPuff(hit, 1f, 1.5f, Color.yellow);
	}

	public static void CreateStoneGib(Vector3 pos, Vector3 velocity, float force, float radius, int count, float scaleM)
	{
		// A random start angle of 0 to 9 radians (more than a full turn) rotates the whole ring,
		// so repeated bursts don't line up.
		float randomCenter = UnityEngine.Random.value * 9;

		for(int i=0;i<count;i++)
		{
			// Spaces gibs 2π/count apart on a unit circle; count 4 puts them a quarter turn apart.
			// The loop never runs for count 0, so this is never evaluated with a zero count.
			Vector2 offset = SimpleMath.Point2OnCircle(randomCenter + Mathf.PI*2f/count*i, 1f);
			Vector3 offset3 = new Vector3(offset.x,0,offset.y);

			Gib gib = Instantiate(instance.stoneGibPrefab) as Gib;
			gib.Restart(pos + offset3, Quaternion.identity, EffectType.Explosion);
			// Each gib moves with the shared velocity plus an outward push of force along its ring
			// direction.
			gib.AddVelocity(velocity + offset3 * force);

			gib.AddSpin(UnityEngine.Random.insideUnitSphere * 60);
			// Uniform scale from 0.2 to 1.0, times scaleM.
			gib.transform.localScale = Vector3.one * (0.2f + UnityEngine.Random.value*0.8f)*scaleM;
		}
	}

	public static void CreateFleshGib(Vector3 pos, Vector3 velocity, float force, float radius, int count, float scaleM, float speedVarM)
	{
		EffectsController.CreateGib(instance.fleshGibPrefab, pos, velocity, force, radius, count, scaleM, speedVarM);
	}

	public static void CreateBloodGib(Vector3 pos, Vector3 velocity, float force, float radius, int count, float scaleM, float speedVarM)
	{
		EffectsController.CreateGib(instance.bloodGibPrefab, pos, velocity, force, radius, count, scaleM, speedVarM);
	}

	public static void CreateGib(Gib prefab, Vector3 pos, Vector3 velocity, float force, float radius, int count, float scaleM, float speedVarM)
	{
		// Thins the burst by the live Gib.gibCount. Above 70 and above 150 both halve the count,
		// above 300 quarters it, and above 400 takes a fifth, all by integer division. For
		// example, count 10 at 320 live gibs becomes 2, and small counts can drop to zero.
		if(Gib.gibCount > 400) count = count/5;
		else if(Gib.gibCount > 300) count = count/4;
		else if(Gib.gibCount > 150) count = count/2;
		else if(Gib.gibCount > 70) count = count/2;

		float randomCenter = UnityEngine.Random.value * 9;

		for(int i=0;i<count;i++)
		{
			Vector2 offset = SimpleMath.Point2OnCircle(randomCenter + Mathf.PI*2f/count*i, 1f);
			Vector3 offset3 = new Vector3(offset.x,0,offset.y);
			
			Gib gib = Instantiate(prefab) as Gib;
			gib.Restart(pos + offset3, Quaternion.identity, EffectType.Explosion);
			// The speed factor is uniform between 1 - speedVarM and 1. For example, speedVarM 0.4
			// gives 0.6 to 1.0 times the base velocity.
			gib.AddVelocity((velocity + offset3 * force) * (1f - speedVarM + UnityEngine.Random.value*speedVarM));
			
			gib.AddSpin(UnityEngine.Random.insideUnitSphere * 60);
			// Squaring the random value skews sizes toward 0.2 × scaleM, with few near 1.0.
			gib.transform.localScale = Vector3.one * (0.2f + UnityEngine.Random.value*UnityEngine.Random.value*0.8f)*scaleM;
		}
	}

	public static void CreateShockWaveRing(Vector3 pos, float radius, int count, float delay, float verticalOffset, float colorFadeOffset)
	{
		// Sets up SimpleMath's tables again before Point2OnCircle is used here.
		SimpleMath.SetupLookupTables();

		float randomCenter = UnityEngine.Random.value;

		for(int i=0;i<count;i++)
		{
			// Spaces count puffs evenly on a circle of the given radius, raised by verticalOffset.
			// The start angle is 0 to 1 radian.
			Vector2 offset = SimpleMath.Point2OnCircle(randomCenter + Mathf.PI*2f/count*i, radius);
			Vector3 offset3 = new Vector3(offset.x, verticalOffset,offset.y);
			
			PuffWave wisp = Instantiate(instance.shockPuffPrefab, pos + offset3, Quaternion.identity) as PuffWave;
			// Looking at the point twice as far out makes each puff face away from the centre
			// along its offset.
			wisp.transform.LookAt(pos + offset3 * 2f, Vector3.up);
			// Set after Instantiate but before the puff's first Update, so these values apply from
			// its first frame.
			wisp.delay = delay;
			wisp.fadeOffset = colorFadeOffset;
		}
	}

	public static void CreateSmokeBall(Vector3 pos, float scale, bool collides)
	{
		// Keeps the prefab's life and speed; only scale and ground collision are set.
		SmokeObject wisp = Instantiate(instance.smokeBallPrefab, pos, Quaternion.identity) as SmokeObject;

		wisp.transform.localScale = Vector3.one * scale;

		wisp.collidesWithGround = collides;
	}

	public static void CreateSmokeBall(Vector3 pos, float scale, float life, float force, bool collides)
	{
		CreateSmokeBall(instance.smokeBallPrefab, pos, scale, life, force, collides);
	}

	public static void CreateFireySmokeBall(Vector3 pos, float scale, float life, float force, bool collides)
	{
		CreateSmokeBall(instance.fireyBallPrefab, pos, scale, life, force, collides);
	}

	public static void CreatePurpleSmokeBall(Vector3 pos, float scale, float life, float force, bool collides)
	{
		CreateSmokeBall(instance.purpleBallPrefab, pos, scale, life, force, collides);
	}

	public static void CreateSmokeBall(SmokeObject prefab, Vector3 pos, float scale, float life, float force, bool collides)
	{
		SmokeObject wisp = Instantiate(prefab, pos, Quaternion.identity) as SmokeObject;

		wisp.transform.localScale = Vector3.one * scale;
		
		wisp.collidesWithGround = collides;
		wisp.life = life;
		// force drives both the drift speed and the wobble speed.
		wisp.speed = force;
		wisp.wobbleSpeed = force;
	}

	public static void CreateExplosionSmoke(Vector3 pos, float scale , float life)
	{
		CreateExplosionSmoke(instance.explosionSmokePrefab, pos, scale, life);
	}

	public static void CreateExplosionPurpleSmoke(Vector3 pos, float scale , float life)
	{
		CreateExplosionSmoke(instance.explosionSmokePurplePrefab, pos, scale, life);
	}

	public static void CreateExplosionSmoke(ExplosionSmoke prefab, Vector3 pos, float scale , float life)
	{
		ExplosionSmoke ball = Instantiate(prefab, pos, Quaternion.identity) as ExplosionSmoke;
		// ExplosionSmoke copies life into maxLife in its Start, which runs after these
		// assignments. The life set here therefore becomes the full span its fade is measured
		// against.
		ball.scaleM = scale;
		ball.life = life;
	}

	public static void MakeFirePlumes(Vector3 pos, Vector3 force, float explosionForce, int count)
	{
		MakePlumes(instance.firePlumePrefab, pos, force, explosionForce, count);
	}

	public static void MakePurplePlumes(Vector3 pos, Vector3 force, float explosionForce, int count)
	{
		MakePlumes(instance.purplePlumePrefab, pos, force, explosionForce, count);
	}

	public static void MakePlumes(FirePlume prefab, Vector3 pos, Vector3 force, float explosionForce, int count)
	{
		// A random start angle of 0 to 28 radians turns the ring of plumes.
		float randomCenter = UnityEngine.Random.value * 28;
		
		for(int i=0;i<count;i++)
		{
			Vector2 offset = SimpleMath.Point2OnCircle(randomCenter + Mathf.PI*2f/count*i, 1f);
			FirePlume plume = Instantiate(prefab, pos, Quaternion.identity) as FirePlume;
			// Plumes start 0.1 units out from pos and move with force plus an outward push of
			// explosionForce. FirePlume.Restart keeps a normalized copy of this velocity for later
			// steering.
			plume.Restart(pos + new Vector3(offset.x,0,offset.y) * 0.1f, 
			              force + new Vector3(offset.x,0,offset.y) * explosionForce);
		}
	}

	public void MakeBloodSplat(Vector3 pos, float scale, float life, Vector3 normal)
	{
	}

	public void CreateCrapBloodEffect(Vector3 pos)
	{
		// Euler(270,0,0) points the effect's forward axis straight up.
		Instantiate(instance.crapBloodEffect, pos, Quaternion.Euler(270.0f, 0.0f, 0.0f));
	}

	public void MakeFireParticle(Vector3 pos, Vector3 force, float size, float energy, Color color)
	{
		// Sizes of 0.05 and up go to the big emitter and smaller ones to the small emitter.
		// Particles are always emitted white.
		if(size >= 0.05f)
		{
			fireEmitterBig.Emit(pos, force, size, energy, Color.white);
		}
		else
		{
			fireEmitterSmall.Emit(pos, force, size, energy, Color.white);
		}
	}

	public void MakeScorchMark(Vector3 pos, Vector3 direction, Vector3 normal)
	{
		// The projector is placed 5 units out along the normal and aimed back at pos, so it casts
		// onto the surface. Its prefab is picked at random from scorchMarkPrefabs.
		Projector scorch = Instantiate(scorchMarkPrefabs[UnityEngine.Random.Range(0,scorchMarkPrefabs.Length)], pos + normal * 5, Quaternion.identity) as Projector;
		scorch.transform.LookAt(pos, Vector3.up);
	}

	public void MakeBloodSpray(Vector3 pos, int count, Vector3 directionalForce)
	{
		float randomCenter = UnityEngine.Random.value * 28;
		// Stronger force narrows the projectors: field of view is 45 × clamp(1 - mag/9, 0.4, 1).
		// So mag 0 gives 45, mag 4.5 gives 22.5, and mag 5.4 or more gives 18.
		float mag = directionalForce.magnitude;
		
		for(int i=0;i<count;i++)
		{
			Vector2 offset = SimpleMath.Point2OnCircle(randomCenter + Mathf.PI*2f/count*i, 2f);
			// Each projector sits 2 units above pos, pulled back against the force. It aims at a
			// point 2 units round the ring plus the force, which spreads the spray in the force
			// direction.
			Projector spray = Instantiate(bloodProjectorPrefabs[UnityEngine.Random.Range(0,bloodProjectorPrefabs.Length)],
				pos + Vector3.up * 2 - directionalForce * 0.3f, Quaternion.identity) as Projector;
			spray.transform.LookAt(pos + new Vector3(offset.x,0,offset.y) + directionalForce, Vector3.up);
			spray.fieldOfView = 45 * Mathf.Clamp(1f-mag/9,0.4f,1f);
		}
	}

	public void MakeBloodParticle(Vector3 pos, Vector3 force, float size, float energy, Color color)
	{
		// Three size bands: 0.1 and up, 0.05 up to 0.1, and below 0.05.
		if(size >= 0.1f)
		{
			bloodEmitterBigger.Emit(pos, force, size, energy, Color.white);
		}
		else if(size >= 0.05f)
		{
			bloodEmitterBig.Emit(pos, force, size, energy, Color.white);
		}
		else
		{
			bloodEmitterSmall.Emit(pos, force, size, energy, Color.white);
		}
	}

	public void MakeBloodParticles(Vector3 pos, float radius, Vector3 force, float explosiveForce, int count, Color color)
	{
		bloodEmitterSmall.transform.position = pos;
		// The <= bounds emit one extra of each kind. Count 6 gives 4 small and 3 big, and count 0
		// still emits one small and one big.
		for(int i=0;i<=count/2;i++)
		{
			Vector3 offset = UnityEngine.Random.onUnitSphere;
			
			bloodEmitterSmall.Emit(pos + offset * radius, offset * explosiveForce + force, 0.08f, 4f + UnityEngine.Random.value*2,  Color.white);
		}

		for(int i=0;i<=count/3;i++)
		{
			Vector3 offset = UnityEngine.Random.onUnitSphere;
			
			bloodEmitterBig.Emit(pos + offset * radius, offset * explosiveForce + force, 0.2f, 4f + UnityEngine.Random.value*2,  Color.white);
		}

		if(count > 5)
		{
			for(int i=0;i<=count/5;i++)
			{
				Vector3 offset = UnityEngine.Random.onUnitSphere;
				
				// Bigger drops get 1.5 times the directional force and a shorter lifetime of 2 to
				// 3, against 4 to 6 for the others. Count 6 adds 2 of them.
				bloodEmitterBigger.Emit(pos + offset * radius, offset * explosiveForce + force*1.5f, 0.35f, 2f + UnityEngine.Random.value*1f,  Color.white);
			}
		}
	}

    /// <summary>
    /// These three spawn plain GameObject prefabs, unrotated, at pos.
    /// </summary>
    public static void CreateBulletHit(Vector3 pos)
    {
        Instantiate(instance.BulletHitPrefab, pos, Quaternion.identity);
    }
    public static void CreateRocketHit(Vector3 pos)
    {
        Instantiate(instance.RocketHit, pos, Quaternion.identity);
    }
    public static void CreateDeathEffect(Vector3 pos)
    {
        Instantiate(instance.BloodSplat, pos, Quaternion.identity);
    }
}
