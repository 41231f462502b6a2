/*
 * Marks a spawn location. At play time it adds itself to the MapController spawn list for its
 * type, and in the editor it keeps its material in step with that type.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpawnPoint : MonoBehaviour 
{
	public Material enemySpawnMat;
	public Material playerSpawnMat;

	public Types type = Types.Player;
	public enum Types
	{
		Player = 0,
		Enemy,
		AirEnemy,
	}

	void Start()
	{
		if(Application.isPlaying)
		{
			if (type == Types.Player)
			{
				// MapController.instance must already be set when this Start runs.
				MapController.instance.playerSpawnPoints.Add(this);
			}
			else if (type == Types.Enemy)
			{
				MapController.instance.enemySpawnPoints.Add(this);
			}
			else if (type == Types.AirEnemy)
			{
				MapController.instance.airEnemySpawnPoints.Add(this);
			}
		}
	}

	void Update()
	{
		if(!Application.isPlaying)
		{
			if (type == Types.Player)
			{
				renderer.material = playerSpawnMat;
			}
			else if (type == Types.Enemy || type == Types.AirEnemy)
			{
				// Air enemies share the enemy material.
				renderer.material = enemySpawnMat;
			}
		}
	}

}
