using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level object that keeps the living enemies; on the host, a cleared wave brings the next one.
/// </summary>
public class WaveController : MonoBehaviour
{
	public static WaveController Instance;
	
	public List<Enemy> enemies = new List<Enemy>();
	
	int wave;
	
	void Awake()
	{
		Instance = this;
		
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.WaveController);
		}
	}
	
	void Update()
	{
		// Peers get the host's enemies as replicas and never spawn their own.
		if (GameManager.IsHost && enemies.Count == 0)
		{
			SpawnNextWave();
		}
	}
	
	/// <summary>
	/// Wave n brings n Stinqs, one ShitOgre and one CrapoDemon.
	/// </summary>
	void SpawnNextWave()
	{
		wave++;
		print("Wave " + wave);
		EnemyController.CreateEnemys(wave);
		ShitOgre.CreateInstance(MapController.GetRandomEnemySpawnPosition());
		List<SpawnPoint> airSpawnPoints = MapController.instance.airEnemySpawnPoints;
		CrapoDemon.CreateInstance(airSpawnPoints[Random.Range(0, airSpawnPoints.Count)].transform.position);
	}
}
