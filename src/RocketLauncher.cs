/*
 * A weapon that plays its attack sound and, when the owner is local, asks the projectile
 * controller to fire a networked rocket along the owner's eye rotation. It then restarts the
 * animation timed to the reload.
 */
using System;
using UnityEngine;


public class RocketLauncher : Weapon
{
	public Transform launchPoint;
	
	public float damage = 20f;
	public float rocketSpeed = 40f;
	public float rocketAOE = 5f;
	
	public override WeaponType Type
	{
		get
		{
			return WeaponType.RocketLauncher;
		}
	}
	
	public override void Fire()
	{
		Sound.PlaySoundEffect(soundHolder.attackSounds, 0.4f, this.transform.position);
		
		if(owner.isLocal)
		{
			ProjectileController.FirePlayerRocket_Networked(launchPoint.position, owner.eyeCamera.transform.rotation, damage, rocketSpeed, rocketAOE);
		}
		
		weaponAnimation.Stop();
		weaponAnimation["Take 001"].speed = weaponAnimation["Take 001"].length / reloadTime;
		weaponAnimation.Play();
		
		reloadTimeLeft = reloadTime;
	}
}
