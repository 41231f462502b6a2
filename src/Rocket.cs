/*
 * Rocket projectile that hits enemies or terrain. On impact it plays explosion effects, damages
 * enemies in its radius from the local copy only, and knocks the local hero back without damaging
 * it.
 */
using UnityEngine;

public class Rocket : Projectile
{
	
	// Use this for initialization
	void	Awake () 
	{
		hitLayer = MapController.EnemyLayer | MapController.TerrainLayer;
	}



    /// <summary>
    /// Sets the same fields as Projectile.Launch; a call through a Rocket reference uses this one.
    /// </summary>
    public void Launch(Vector3 origin, Quaternion rotation, float speed, float damage, float aoe, bool IsLocal)
    {
        transform.position = origin;
        transform.rotation = rotation;
        this.speed = speed;
        this.damage = damage;
        this.radius = aoe;
        this.IsLocal = IsLocal;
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
	
	protected override void ApplyDamage()
	{
		
		// Only the locally launched copy deals enemy damage; other copies only show effects and
		// push the hero.
		if(IsLocal)
		{
			foreach(Collider collider in Physics.OverlapSphere(transform.position, radius, MapController.EnemyLayer))
			{
				if (collider.gameObject.GetComponent<Enemy>() != null)
				{
		       		Vector3 closestPoint = collider.ClosestPointOnBounds(transform.position);
				    float distance = Vector3.Distance(closestPoint, transform.position);	       	
				    // Falloff uses each collider's nearest point: with radius 5 and distance 2 the
				    // enemy takes 60% of damage, aimed away from the blast and tilted upward.
				    float damagePercentage = 1f - Mathf.Clamp01(distance / radius);
				    collider.gameObject.GetComponent<Enemy>().TakeDamage(damage * damagePercentage, ((collider.transform.position - transform.position).normalized + Vector3.up) * damage * damagePercentage);
				}
			}
		}
			
		if (Player.localPlayer.hero != null)
		{
	
		    // Knockback measures to the hero's pivot rather than its collider. The push is the
		    // offset from the blast to a point one unit above the pivot, scaled by 30 times the
		    // falloff.
		    float distance = Vector3.Distance(transform.position, Player.localPlayer.hero.transform.position);	       	
	        if (distance < radius)
	        {
	            float damagePercentage = 1f - Mathf.Clamp01(distance / radius);
	            Player.localPlayer.hero.Knock((Player.localPlayer.hero.transform.position + Vector3.up - transform.position) * 30 * damagePercentage);
	        }
		}
		
	}
}
