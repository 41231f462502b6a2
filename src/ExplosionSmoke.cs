/*
 * Rising emitter that drops a firey or purple smoke ball every 0.13 to 0.16 seconds while it
 * lives, then destroys itself. Each ball is smaller and shorter-lived as life runs down. The
 * emitter drifts upward, accelerating at 6 per second squared, slowed by per-frame drag.
 */
using UnityEngine;

public class ExplosionSmoke : MonoBehaviour {

	protected UnityEngine.Vector3 velocity;
	protected Vector3 originalVelocity;
	protected EffectsController effectsController;
	protected float counter;
	protected float t = 0.033f;
	
	public float life = 1f;
	protected float maxLife = 1f;

	public float scaleM = 1.0f;
	public float lifeM = 1.0f;
	public float scatterM = 1.0f;
	public ExplosionSmokeType smokeType = ExplosionSmokeType.Firey;

	void Awake()
	{
		effectsController = EffectsController.GetInstance();
		velocity = new Vector3(0,1,0) * 3f;
	}

	// Use this for initialization
	void Start () {
		maxLife = life;
	}
	
	// Update is called once per frame
	void Update () {
		life -= Time.deltaTime;
		velocity.y += 6 * Time.deltaTime;
		
		counter += Time.deltaTime;
		// counter starts at 0, so the first frame spawns at once. Each spawn then subtracts a
		// random 0.13 to 0.16 interval.
		if(counter > 0)
		{
			counter -= 0.13f + UnityEngine.Random.value * 0.03f;
			float p = life/maxLife;
			// PingPong makes the scatter widest at mid-life. p = 1 gives radius 0.05, p = 0.5
			// gives 0.75, and p = 0 returns to 0.05, all times scatterM.
			Vector2 scatter = UnityEngine.Random.insideUnitCircle * (0.05f + Mathf.PingPong(1-p, 0.5f) * 1.4f) * scatterM;
			if(smokeType == ExplosionSmokeType.Firey)
			{
					EffectsController.CreateFireySmokeBall(transform.position + new Vector3(scatter.x,0,scatter.y), (0.3f+ p*0.7f)*scaleM, (0.22f + p*0.7f)*lifeM, 0.25f, false);
			}
			else if(smokeType == ExplosionSmokeType.Purple)
			{
				EffectsController.CreatePurpleSmokeBall(transform.position + new Vector3(scatter.x,0,scatter.y), (0.3f+ p*0.7f)*scaleM, (0.22f + p*0.7f)*lifeM, 0.25f, false);
			}
			else
			{
				Debug.LogError("Smoke not implemented");
			}
		}

		if(life < 0)
		{
			Destroy(gameObject);
			return;
		}

		velocity *= 1-Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
	}
}
