/*
 * Spawns projectiles by instantiating a fresh copy of a prefab from Resources for every shot.
 * Awake keeps the most recently awakened controller in the static instance and, on the host only,
 * registers it as a hosted entity. The two _Networked entry points first fire their projectile
 * here with isLocal true. They then ask RPCController to run the matching [Replicable] Remote
 * method on the other peers, which fires the same projectile there with isLocal false.
 * FireCrapoPlasma_Local has no remote half, so its plasma exists only on this peer.
 */
using Badumna;
using UnityEngine;

/// <summary>
/// Level object that launches projectiles from the prefabs in Resources/Projectiles. A player's
/// rockets fly on every peer, but only the shooter's copy is local and deals damage.
/// </summary>
public class ProjectileController : MonoBehaviour
{
	/// <summary>
	/// This field is set only in Awake; the static fire methods go through it, so they throw a
	/// NullReferenceException if no controller has woken yet.
	/// </summary>
	public static ProjectileController instance;
	
	void Awake()
	{
		instance = this;
		
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.ProjectileController);
		}
	}
	
	public static void FirePlayerRocket_Networked(Vector3 position, Quaternion rotation, float damage, float speed, float aoe)
	{
		instance.FirePlayerRocket(position, rotation, damage, speed, aoe, true);
		RPCController.CallMethodOnOthers<Vector3, Quaternion, float, float, float>(instance.FireRemotePlayerRocket, position, rotation, damage, speed, aoe);
	}
	
	public static void FirePlayerRocketChainsaw_Networked(Vector3 position, Quaternion rotation, float damage, float speed, float aoe)
	{
		instance.FirePlayerRocketChainsaw(position, rotation, damage, speed, aoe, true);
		RPCController.CallMethodOnOthers<Vector3, Quaternion, float, float, float>(instance.FireRemotePlayerRocketChainsaw, position, rotation, damage, speed, aoe);
	}
	
	public void FireCrapoPlasma_Local(Vector3 position, Quaternion rotation, float damage, float speed, float aoe)
	{
		Create("Projectiles/Plasma").GetComponent<Plasma>().Launch(position, rotation, speed, damage, aoe, true);
	}
	
	[Replicable]
	void FireRemotePlayerRocket(Vector3 position, Quaternion rotation, float damage, float speed, float aoe)
	{
		FirePlayerRocket(position, rotation, damage, speed, aoe, false);
	}
	
	[Replicable]
	void FireRemotePlayerRocketChainsaw(Vector3 position, Quaternion rotation, float damage, float speed, float aoe)
	{
		FirePlayerRocketChainsaw(position, rotation, damage, speed, aoe, false);
	}
	
	void FirePlayerRocket(Vector3 position, Quaternion rotation, float damage, float speed, float aoe, bool isLocal)
	{
		// Launch takes speed before damage, so these two arguments are passed in the opposite
		// order to this method's parameters.
		Create("Projectiles/Rocket").GetComponent<Rocket>().Launch(position, rotation, speed, damage, aoe, isLocal);
	}
	
	void FirePlayerRocketChainsaw(Vector3 position, Quaternion rotation, float damage, float speed, float aoe, bool isLocal)
	{
		Create("Projectiles/RocketChainsaw").GetComponent<RocketChainsaw>().Launch(position, rotation, speed, damage, aoe, isLocal);
	}
	
	static GameObject Create(string prefabPath)
	{
		return Instantiate(Resources.Load(prefabPath)) as GameObject;
	}
}
