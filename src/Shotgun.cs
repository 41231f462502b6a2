/*
 * A hitscan weapon that fires ten pellets per shot, each a ray from the screen centre tilted at
 * random. Enemy hits show a tracer and blood and, for a local owner only, deal 2 damage with a
 * knockback of 3 away from the gun. Terrain hits and misses only show effects.
 */
using System;
using UnityEngine;


public class Shotgun : Weapon
{
	public Transform muzzleTransform;
	
	public float spread = 0.1f;
	private int pellets = 10;
	
	private float damagePerPellet = 2;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override WeaponType Type
	{
		get
		{
			return WeaponType.Shotgun;
		}
	}
	
	public override void Fire()
	{
		Sound.PlaySoundEffect(soundHolder.attackSounds, 0.4f, this.transform.position);
		
		reloadTimeLeft = reloadTime;
		weaponAnimation.Stop();
		weaponAnimation["Take 001"].speed = weaponAnimation["Take 001"].length / reloadTime;
		weaponAnimation.Play();
		
		if(owner.isLocal)
		{
			ScreenShake.Shake(0.6f, 1f, 1f, this.transform.position);
		}
		
		RaycastHit hit;
		Ray ray;
		
		// Tracers start a quarter unit behind the muzzle. The hit rays are cast from the camera,
		// and their origin is swapped only for the effect.
		Vector3 muzzlePosition = muzzleTransform.position - muzzleTransform.TransformDirection(Vector3.forward * 0.25f);
		
		for(int i = 0; i < pellets; ++i)
		{
			ray = owner.eyeCamera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f));
			// Tilts toward a random direction by at most spread radians; the default 0.1 is about
			// 5.7 degrees.
			ray.direction = Vector3.RotateTowards(ray.direction, UnityEngine.Random.onUnitSphere, UnityEngine.Random.value * spread, UnityEngine.Random.value * spread);
			if(Physics.Raycast(ray, out hit, 100, MapController.EnemyLayer))
			{
				
				ray.origin = muzzlePosition;
				EffectsController.instance.CreateShotgunMiss(this.transform.parent, ray);
				EffectsController.CreateShotgunBlood(hit, 14);
				Enemy enemy = hit.collider.gameObject.GetComponent<Enemy>();
				if(enemy != null)
				{
					Vector3 knockBack = (enemy.transform.position - this.transform.position).normalized * 3;
				    if(owner.isLocal && enemy.TakeDamage(damagePerPellet, knockBack))
					{
					}
				}
			}
			else if(Physics.Raycast(ray, out hit, 100, MapController.TerrainLayer))
			{
				ray.origin = muzzlePosition;
				EffectsController.instance.CreateShotgunHit(ray, hit);
			}
			else
			{
				ray.origin = muzzlePosition;
				EffectsController.instance.CreateShotgunMiss(this.transform.parent, ray);
			}
		}
	}
}
