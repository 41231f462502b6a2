using Badumna;
using UnityEngine;

/// <summary>
/// Level object: starts the local player. The host shares it with the peers, so the host can tell
/// them to follow it into the next match.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;
	
	/// <summary>
	/// Set when the application quits, so objects destroyed then leave the level's lists alone.
	/// </summary>
	public static bool Quitting;
	
	void Awake()
	{
		instance = this;
		
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.GameController);
		}
	}
	
	void Start()
	{
		Player.CreatePlayer(true);
	}
	
	void OnApplicationQuit()
	{
		Quitting = true;
	}
	
	[Replicable]
	public void JoinNextMatchWhenCreated()
	{
		Matchmaking.instance.StartCoroutine(Matchmaking.instance.JoinNextGameWhenCreated());
	}
}
