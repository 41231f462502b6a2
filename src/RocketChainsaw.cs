/*
 * Homing chainsaw rocket that registers itself with RocketChainsawLauncher, flies straight
 * briefly, then steers toward targetPos (which SetTarget can move) and dives once life seconds
 * have passed. Only terrain stops it, with the same explosion as Rocket. Enemies along its path
 * are cut by repeated damage ticks while it keeps flying. Its looping sound fades in from silence.
 */
using UnityEngine;

public class RocketChainsaw : Projectile
{
	public Vector3 targetPos;
    protected float lastDamageTime;
	protected float fireTime;
	protected float volume;
	
	public float chainsawSpeed = 10;
	public float life = 10;
	
	// Use this for initialization
	void	Awake () 
	{
		hitLayer = MapController.EnemyLayer | MapController.TerrainLayer;
		// Added to the launcher's shared list as soon as it wakes.
		RocketChainsawLauncher.rocketChainsaws.Add(this);
		// The looping audio starts silent, and Update eases it up toward 0.18.
		audio.volume = 0;
 		audio.Play();
	}


    public void Launch(Vector3 origin, Quaternion rotation, float speed, float damage, float aoe, bool IsLocal)
    {
        transform.position = origin;
        transform.rotation = rotation;
        this.speed = speed;
        chainsawSpeed = speed;
        this.damage = damage;
        this.radius = aoe;
        this.IsLocal = IsLocal;
        // The default target is 400 units straight ahead, so without SetTarget the rocket keeps
        // its heading.
        targetPos = origin + transform.TransformDirection(Vector3.forward) * 400;
        // fireTime anchors both the 0.3 second straight phase and the life limit in Update.
        fireTime = Time.time;
    }
    protected override void Update()
    {
    	base.Update();
		// For the first 0.3 seconds it flies straight. It then turns toward targetPos at up to 6
		// radians per second, and after life seconds it turns toward straight down at up to 3
		// radians per second. With life at 10, the dive starts 10 seconds after launch.
		if(Time.time - fireTime > 0.3f)
		{
			if(Time.time - fireTime > life)
			{
				Vector3 targetVector =  Vector3.RotateTowards(transform.forward, Vector3.down, 3 *Time.deltaTime, 2000);
		        transform.LookAt( transform.position + targetVector, Vector3.up);
			}
			else
			{
				Vector3 targetVector =  Vector3.RotateTowards(transform.forward, targetPos -  transform.position, 6*Time.deltaTime, 2000);
		        transform.LookAt( transform.position + targetVector, Vector3.up);
			}

		}
		
		// Each frame closes a share of the gap to 0.18 equal to twice the frame time, about 3% per
		// frame at 60 fps.
		audio.volume = Mathf.Lerp(audio.volume, 0.18f, Time.deltaTime *2);
    }
    protected override bool RunCollisions()
    {
    	
		RaycastHit hit;
        // Only terrain ends the flight, and the ray covers just this frame's travel from the
        // current position.
        if (Physics.Raycast(transform.position, transform.forward, out hit, speed * Time.deltaTime, MapController.TerrainLayer))          
        {
            transform.position = hit.point;
            MakeEffects(hit);
            ApplyDamage();
            Destroy(gameObject);
            return true;
        }
        else 
        {

			// Damage ticks at most 15 times a second. Each tick deals full damage to every enemy
			// within 1 unit, only from the local copy; every copy shows the blood.
			if(Time.time - lastDamageTime > (1f/15f))
			{
		        foreach(Collider collider in Physics.OverlapSphere(transform.position, 1, MapController.EnemyLayer))
				{
					if(IsLocal)
						collider.gameObject.GetComponent<Enemy>().TakeDamage(damage, Vector3.zero);
					// lastDamageTime moves only when an enemy is found, so with none nearby the
					// tick check passes every frame.
					lastDamageTime = Time.time;
					
					EffectsController.CreateChainsawBlood(transform.position + (collider.transform.position - transform.position).normalized *0.5f, transform.forward * 8, 30);
				}
			}

        }
	    // Returning false even after dealing damage keeps the base Update moving the rocket.
	    return false;
	    
    }
    protected override void MakeEffects(RaycastHit hit)
    {
		Sound.PlaySoundEffect(soundHolder.deathSounds, 0.4f, hit.point);
        EffectsController.MakeFirePlumes(hit.point + hit.normal * 0.25f, Vector3.up * 35 + hit.normal * 22, 55,Random.Range(3,5));
        EffectsController.CreateSparks(hit.point, Vector3.up * 10 + hit.normal * 65, 200, 50);
        EffectsController.CreateExplosionSmoke(transform.position, 0.7f, 1.1f);
        EffectsController.CreateDisplacementRing(transform.position, 0.5f, 5, 35, 0.05f);
        ScreenShake.Shake(1, 0.2f, 1, transform.position);
    }
    
    public override void SetTarget(Vector3 target)
    {
    	targetPos = target;
    }
    /// <summary>
    /// Same blast as Rocket: enemy damage comes from the local copy only, with falloff to each
    /// collider's nearest point, and the hero gets knockback only.
    /// </summary>
    protected override void ApplyDamage()
    {
		
		if(IsLocal)
		{
			foreach(Collider collider in Physics.OverlapSphere(transform.position, radius, MapController.EnemyLayer))
			{
				if (collider.gameObject.GetComponent<Enemy>() != null)
				{
		       		Vector3 closestPoint = collider.ClosestPointOnBounds(transform.position);
				    float distance = Vector3.Distance(closestPoint, transform.position);	       	
				    float damagePercentage = 1f - Mathf.Clamp01(distance / radius);
			    collider.gameObject.GetComponent<Enemy>().TakeDamage(damage * damagePercentage, ((collider.transform.position - transform.position).normalized + Vector3.up) * damage * damagePercentage);
				}
			}
		}
			
		if (Player.localPlayer.hero != null)
		{
	
		    float distance = Vector3.Distance(transform.position, Player.localPlayer.hero.transform.position);	       	
	        if (distance < radius)
	        {
	            float damagePercentage = 1f - Mathf.Clamp01(distance / radius);
	            Player.localPlayer.hero.Knock((Player.localPlayer.hero.transform.position + Vector3.up - transform.position) * 30 * damagePercentage);
	        }
		}
		
	}

    
}
