using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level object that knows every hero on this peer, local and remote, and the point the Stinqs are
/// sent to.
/// </summary>
public class HeroController : MonoBehaviour
{
	public static HeroController instance;
	
	public List<Hero> heroes = new List<Hero>();
	public Transform stinqTarget;
	
	void Awake()
	{
		instance = this;
		
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.HeroController);
		}
	}
	
	/// <summary>
	/// Null when there is no hero.
	/// </summary>
	public static Hero GetClosestHero(Vector3 position)
	{
		Hero closest = null;
		float closestDistance = float.PositiveInfinity;
		foreach (Hero hero in instance.heroes)
		{
			float distance = Vector3.Distance(hero.transform.position, position);
			if (distance < closestDistance)
			{
				closest = hero;
				closestDistance = distance;
			}
		}
		return closest;
	}
	
	/// <summary>
	/// Null when no hero has that guid.
	/// </summary>
	public static Hero GetHero(Guid guid)
	{
		foreach (Hero hero in instance.heroes)
		{
			if (hero.guid == guid)
			{
				return hero;
			}
		}
		return null;
	}
}
