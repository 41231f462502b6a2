/*
 * Plasma projectile that hits the terrain or player layers and only ever hurts the local player's
 * hero, with damage falling off linearly from the impact point.
 */
using UnityEngine;

public class Plasma : Projectile {

	// Use this for initialization
	void	Awake () 
	{
		hitLayer = (1 << LayerMask.NameToLayer("Terrain"))|(1 << LayerMask.NameToLayer("Player"));		
	}
	protected override void MakeEffects(RaycastHit hit)
	{

		EffectsController.CreatePurpleSparks(transform.position, hit.normal * 50, 150, 222);
		Sound.PlaySoundEffect(soundHolder.deathSounds, 0.2f, transform.position);
	}
	
	protected override void ApplyDamage()
	{
		if (Player.localPlayer.hero != null)
		{
	
	       	Vector3 closestPoint = Player.localPlayer.hero.collider.ClosestPointOnBounds(transform.position);
		    float distance = Vector3.Distance(closestPoint, transform.position);	       	
		    if (distance < radius)
	        {
	            // Distance is measured to the nearest point of the hero's collider, so an impact
	            // inside it gives full damage. With radius 4 and distance 1, the hero takes 75%
	            // and is pushed away from the impact and upward.
	            float damagePercentage = 1f - Mathf.Clamp01(distance / radius);
	            Player.localPlayer.hero.TakeDamage(damage * damagePercentage, ((Player.localPlayer.hero.transform.position + Vector3.up - transform.position).normalized + Vector3.up) * damage * damagePercentage);
	        }
		}

	}

}
