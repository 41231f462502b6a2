/*
 * Falling fire streak that steps its own motion in small substeps and leaves a smoke ball at each
 * one. The smoke balls shrink as the plume's life runs out, and the plume destroys itself once
 * life drops below zero.
 */
using UnityEngine;

public class FirePlume : MonoBehaviour {

	protected UnityEngine.Vector3 velocity;
	protected UnityEngine.Vector3 originalVelocity;
	protected EffectsController effectsController;
	protected float t = 0.033f;
	protected float life = 1f;

	public ExplosionSmokeType smokeType = ExplosionSmokeType.Smokey;
	public float maxLife = 0.7f;
	
	void Awake()
	{
		effectsController = EffectsController.GetInstance();
		// Life starts at 50 to 70 percent of maxLife, so p in RunParticle begins at 0.5 to 0.7,
		// never 1.
		life = maxLife * (0.5f + UnityEngine.Random.value * 0.2f);
	}

	public void Restart(Vector3 pos, Vector3 v)
	{
		transform.position = pos;
		velocity = originalVelocity = v;
		originalVelocity = originalVelocity.normalized;
	}

	// Update is called once per frame
	void Update () {
		// Each substep is a third of the frame time. A 40 percent chance adds a second substep and
		// a stronger random nudge, which makes the motion jittery.
		t = Time.deltaTime * 0.333f;
		RunParticle(t);
		if(UnityEngine.Random.value > 0.6f)
		{
			RunParticle(t);
			velocity += (originalVelocity * 0.3f + UnityEngine.Random.onUnitSphere)*t*7f;
		}
		velocity += (originalVelocity * 0.2f + UnityEngine.Random.onUnitSphere)*t*2f;

		// Per-frame drag: at 60 fps t is about 0.0056, so velocity shrinks by about 3.3 percent.
		velocity *= 1-t*6f;

		if(life < 0)
		{
			Destroy(gameObject);
			return;
		}
	}

	protected void RunParticle(float t)
	{
		life -= t;
		transform.position += velocity * t;
		// Gravity of 230 per second squared pulls the plume down quickly.
		velocity.y -= 230 * t;

		float p = life / maxLife;

		if(smokeType == ExplosionSmokeType.Smokey)
		{
			// Smoke size (0.02 to 0.27) and lifetime both scale with the remaining-life fraction
			// p.
			EffectsController.CreateSmokeBall(transform.position, 0.25f* p+0.02f, (1 + UnityEngine.Random.value) * 1.2f * p + 0.2f, 0.25f, false);
		}
		else if(smokeType == ExplosionSmokeType.Firey)
		{
			EffectsController.CreateFireySmokeBall(transform.position, 0.25f* p+0.02f, (1 + UnityEngine.Random.value) * 1.2f * p + 0.2f, 0.25f, false);
		}
		else if(smokeType == ExplosionSmokeType.Purple)
		{
			EffectsController.CreatePurpleSmokeBall(transform.position, 0.25f* p+0.02f, (1 + UnityEngine.Random.value) * 1.2f * p + 0.2f, 0.25f, false);
		}
	}
	

}
