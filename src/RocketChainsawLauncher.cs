/*
 * A weapon that fires networked chainsaw rockets and steers every live one. Each frame it ray
 * casts 100 units along its own forward direction, testing enemies before terrain. It hands the
 * hit point to every tracked RocketChainsaw as its target. The shared static list is pruned of
 * destroyed or inactive entries in the same pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RocketChainsawLauncher : Weapon
{
	public Transform launchPoint;
	public static List<RocketChainsaw> rocketChainsaws = new List<RocketChainsaw>();
	LayerMask hitLayer;
	LayerMask enemyLayer;
	public float damage = 20f;
	public float rocketSpeed = 40f;
	public float rocketAOE = 5f;
	
	protected override void Awake()
	{
		base.Awake();
		hitLayer = MapController.TerrainLayer;
		enemyLayer = MapController.EnemyLayer;
	}
	
	public override WeaponType Type
	{
		get
		{
			return WeaponType.RocketChainsawLauncher;
		}
	}
	
	public override void Fire()
	{
		Sound.PlaySoundEffect(soundHolder.attackSounds, 0.4f, this.transform.position);
		
		if(owner.isLocal)
		{
			ProjectileController.FirePlayerRocketChainsaw_Networked(launchPoint.position, owner.eyeCamera.transform.rotation, damage, rocketSpeed, rocketAOE);
		}
		
		weaponAnimation.Stop();
		// Scales the animation so one play lasts exactly reloadTime; a 2 s clip with a 0.5 s
		// reload plays at speed 4.
		weaponAnimation["Take 001"].speed = weaponAnimation["Take 001"].length / reloadTime;
		weaponAnimation.Play();
		
		reloadTimeLeft = reloadTime;
	}
	
	protected override void Update ()
	{
		base.Update();
		
		bool collides = false;
		Vector3 collisionPoint = Vector3.zero;
		RaycastHit hit;
		if(Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.forward), out hit, 100, enemyLayer))
		{
			collides = true;
			collisionPoint = hit.point;
		}
		else if(Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.forward), out hit, 100, hitLayer))
		{
			collides = true;
			// A terrain hit aims 2 units out along the surface normal and 1 unit up, so rockets
			// steer to a point in front of the surface.
			collisionPoint = hit.point + hit.normal * 2 + Vector3.up;
		}
		
		int numChecked = rocketChainsaws.Count;
		// numChecked caps the loop at the starting count, and after a removal i steps back so the
		// shifted next entry isn't skipped.
		for(int i = 0; i < rocketChainsaws.Count && numChecked > 0; ++i)
		{
			--numChecked;
			if(rocketChainsaws[i] == null || !rocketChainsaws[i].gameObject.activeSelf)
			{
				rocketChainsaws.RemoveAt(i);
				--i;
			}
			else if(collides)
			{
				rocketChainsaws[i].SetTarget(collisionPoint);
			}
		}
	}
}
