/*
 * Base class for weapons placed under a Hero. Awake finds the owner at the transform root and the
 * Animation among the children. Update counts the reload timer down and blocks switching until the
 * timer drops below zero. For a local owner, Update also picks the crosshair material by ray
 * casting 100 units for an enemy.
 */
using System;
using UnityEngine;


public abstract class Weapon : MonoBehaviour
{
	public float reloadTimeLeft = 0f;
	
	public abstract WeaponType Type{ get; }
	
	public float reloadTime;
	
	public bool canSwitch = true;
	
	public bool isAvailable = false;
	
	protected Vector3 baseLocalPosition;
	
	protected Hero owner;
	
	protected Animation weaponAnimation;
	
	public SoundHolder soundHolder;
	
	public Material crossHairPassive;
	public Material crossHairAgressive;
	
	protected virtual void Awake()
	{
		baseLocalPosition = this.transform.localPosition;
		
		owner = transform.root.GetComponent<Hero>();
		
		weaponAnimation = GetComponentInChildren<Animation>();
	}
	
	protected virtual void Update()
	{
		if(reloadTimeLeft >= 0)
		{
			reloadTimeLeft -= Time.deltaTime;
			canSwitch = false;
		}
		else
		{
			canSwitch = true;
		}
		
		if(owner.isLocal)
		{
			ShowCrossHair();
		}
	}
	
	protected virtual void ShowCrossHair()
	{
		RaycastHit hit;
		if(Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.forward), out hit, 100, MapController.EnemyLayer))
		{
			owner.ShowCrossHair(crossHairAgressive);
		}
		else
		{
			owner.ShowCrossHair(crossHairPassive);
		}
	}
	
	public void Activate()
	{
		this.gameObject.SetActive(true);
	}
	
	public void Deactivate()
	{
		this.gameObject.SetActive(false);
	}
	
	public virtual void Fire()
	{
		
	}
	
	public virtual bool HasCooledDown()
	{
		// A weapon is ready only once the timer is below zero. Starting from 0, the first Update
		// pushes it negative, so a new weapon is ready after one frame.
		if(reloadTimeLeft < 0)
		{
			return true;
		}
		return false;
	}
}
