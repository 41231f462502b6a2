/*
 * Holds the last-awakened instance statically, registers it on the host, and on the host alone
 * spawns enemies at random map positions.
 */
using UnityEngine;
public class EnemyController : MonoBehaviour
{
	public static EnemyController instance;
	void Awake ()
	{
		instance = this;
		
		if(GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.EnemyController);
		}
	}
	public static void CreateEnemys(int number)
	{
		for (int i=0; i<number; i++)
		{
			if(GameManager.IsHost)
			{
				Stinq.CreateInstance(MapController.GetRandomEnemySpawnPosition());
			}
		}
	}
}
