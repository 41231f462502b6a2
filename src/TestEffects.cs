/*
 * Keyboard test bench for player effects: a double tap of W starts a short dash shown with rush
 * particles, keys 1 and 2 set a weapon index, and H adds to the health bar. The helper methods
 * combine decals, tracer beams, sparks, light flashes, displacement rings and puffs into beam and
 * bullet-hit effects.
 */
using UnityEngine;

public class TestEffects : MonoBehaviour {
	public ValueBar healthBar;
	public Transform[] jetpackPoints;
	protected float forwardPressTime;
	protected float dashTime;

	protected int weaponSelectId;
	public CharacterMotor characterMotor;

	void Start () {
	}

	protected void CreateBeam(Ray ray, RaycastHit hit, float width){
		SimpleDecalSystem.AddDecal(hit, DecalType.GlowHole);


		EffectsController.CreateTracerBeam(ray.origin, hit.point, hit.distance,width, Color.yellow);

		
		// Multiplying two random values skews the scale toward the low end of its 0.4 to 2.4
		// range.
		float scale = 0.4f + Random.value*Random.value*2f;
		EffectsController.CreateSparks(hit.point, hit.normal * 3f * scale + Vector3.up * 2f * scale, 3f * scale, 20);
		
		EffectsController.CreateLightFlash(transform.position, Color.yellow);
		
		EffectsController.CreateDisplacementRing(hit.point, 0.4f,2f,20f, 0.15f);
		
		EffectsController.CreateBulletHitPuff(hit,1f, Color.yellow);
	}



	
	protected void CreateHit(Ray ray, RaycastHit hit, bool displacement){
		SimpleDecalSystem.AddDecal(hit, DecalType.GlowHole);
		
		float scale = 0.4f+Random.value*Random.value * 2f;
		EffectsController.CreateSparks(hit.point, hit.normal * 3f * scale + Vector3.up * 2f * scale, 3f * scale, 20);
		if(displacement)
			EffectsController.CreateDisplacementRing(hit.point, 0.4f,2f,20f, 0.15f);

		EffectsController.CreateShroomPuff(hit, 1f,0f, Color.yellow);
	}

	protected void CreateBeam(Ray ray,float width){
		
		Vector3 start = ray.origin;
		
		// With no hit, the beam is drawn a fixed 100 units along the ray.
		EffectsController.CreateTracerBeam(start,start +ray.direction* 100, 100, width, Color.yellow);
		EffectsController.CreateLightFlash(transform.position, Color.yellow);
	}

	void Update () {
		if(dashTime > 0){
			dashTime-=Time.deltaTime;
			FPSEffectsController.RushParticles(true);
		}else{
			FPSEffectsController.RushParticles(false);
		}

		if(Input.GetKeyDown(KeyCode.Alpha1))
			weaponSelectId = 0;
		if(Input.GetKeyDown(KeyCode.Alpha2))
			weaponSelectId = 1;

		if(Input.GetKey(KeyCode.W)){
			
		}

		if(Input.GetKeyDown(KeyCode.W)){
			// A second press within 0.2 seconds starts a 0.3 second dash, but not while one is
			// already running; each press restarts the timing.
			if(dashTime <= 0 && Time.time - forwardPressTime < 0.2f){
				dashTime = 0.3f;
			}
			forwardPressTime = Time.time;
		}else{
		}

		if(Input.GetMouseButtonDown(0)){
			
			RaycastHit hit;
			Vector3 pos = transform.TransformPoint(new Vector3(0f,0.4f,0.3f));
			
			Ray ray = new Ray(pos,transform.TransformDirection(Vector3.forward));
			Vector3 dir = ray.direction;
		}

		if(Input.GetKeyDown(KeyCode.H)){
			// Adds between 0.25 and 0.30.
			HealthBar.instance.Value += 0.05f*Random.value+0.25f;
		}

		if(Input.GetMouseButtonDown(1)){
		}
	}

}
