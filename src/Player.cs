/*
 * Networked entity for a player. CreatePlayer instantiates the Player resource prefab at the
 * origin and then runs Setup. For the local copy, Setup creates a hero, copies the game's player
 * name into the replicated CharacterName and records itself as localPlayer.
 */
using Badumna;
using UnityEngine;


public class Player : LocalEntity
{
	public Hero hero;
	public GameObject heroPrefab;
	public static Player localPlayer;
	
	[Replicable]
	public string CharacterName { get; set; }
	
	public override void Setup(bool IsLocal, EntityType entityType)
	{
		base.Setup(IsLocal, entityType);
		
		if(IsLocal)
		{
			hero = Hero.CreateInstance(true);
			CharacterName = GameManager.PlayerName;
			localPlayer = this;
			
			return;
		}
		else
		{
			
		}
	}
	
	public static Player CreatePlayer(bool local)
	{
		GameObject playerResourceObject = Resources.Load("Player/Player") as GameObject;
		GameObject playerObject = Instantiate(playerResourceObject, Vector3.zero, Quaternion.identity) as GameObject;
		Player player = playerObject.GetComponent<Player>();
		player.Setup(local, EntityType.Player);
		
		return player;
	}
}
