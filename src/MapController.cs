using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level object: the spawn points that registered themselves, and the layer masks of the level.
/// </summary>
public class MapController : MonoBehaviour
{
	public static MapController instance;
	
	public List<SpawnPoint> playerSpawnPoints = new List<SpawnPoint>();
	public List<SpawnPoint> enemySpawnPoints = new List<SpawnPoint>();
	public List<SpawnPoint> airEnemySpawnPoints = new List<SpawnPoint>();
	
	public static LayerMask TerrainLayer
	{
		get { return 1 << LayerMask.NameToLayer("Terrain"); }
	}
	
	public static LayerMask EnemyLayer
	{
		get { return 1 << LayerMask.NameToLayer("Enemy"); }
	}
	
	/// <summary>
	/// What stops players: the terrain and the player boundaries.
	/// </summary>
	public static LayerMask PlayerBoundariesLayer
	{
		get { return TerrainLayer | (1 << LayerMask.NameToLayer("PlayerBoundaries")); }
	}
	
	void Awake()
	{
		instance = this;
		
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.MapController);
		}
	}
	
	public static Vector3 GetRandomPlayerSpawnPosition()
	{
		return GetRandomPosition(instance.playerSpawnPoints);
	}
	
	public static Vector3 GetRandomEnemySpawnPosition()
	{
		return GetRandomPosition(instance.enemySpawnPoints);
	}
	
	static Vector3 GetRandomPosition(List<SpawnPoint> spawnPoints)
	{
		return spawnPoints[Random.Range(0, spawnPoints.Count)].transform.position;
	}
}
