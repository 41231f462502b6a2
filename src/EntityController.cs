/*
 * Bridges game objects and the current Badumna match. Local and host-owned objects are registered
 * with or removed from Matchmaking.currentMatch and tagged by EntityType cast to uint, while the
 * match calls CreateReplica and RemoveReplica to build and destroy remote copies. The uint tag
 * sent at registration is the same value CreateReplica casts back to choose what to create, so
 * both sides must use the same EntityType numbering.
 */
using UnityEngine;
using Badumna.Match;
using System;

public static class EntityController
{
    #region Class methods

    public static void RegisterEntity(LocalEntity entity, EntityType type)
    {
        // Registration is skipped silently when there is no current match or the entity is null,
        // so an entity created before joining is not replicated by this call.
        if (Matchmaking.currentMatch != null
            && entity != null)
        {
            Matchmaking.currentMatch.RegisterEntity(entity, (uint)type);
        }
    }

    public static void UnregisterEntity(LocalEntity entity)
    {
        if (Matchmaking.currentMatch != null
            && entity != null)
        {
            Debug.Log("UnregisterEntity " + entity);
            Matchmaking.currentMatch.UnregisterEntity(entity);
        }

        // The game object is destroyed even when there is no match to unregister from, so this
        // also serves as plain cleanup outside a match.
        if (entity != null)
        {
            MonoBehaviour.Destroy(entity.gameObject);
        }
    }

    public static void RegisterHostedEntity(System.Object entity, EntityType type)
    {
        if (Matchmaking.currentMatch != null
            && entity != null)
        {
            Matchmaking.currentMatch.RegisterHostedEntity(entity, (uint)type);
        }
    }

    public static void UnregisterHostedEntity(System.Object entity)
    {
        // Only the host unregisters hosted entities; IsHost reports true when no GameManager
        // exists.
        if (Matchmaking.currentMatch != null
            && entity != null
            && GameManager.IsHost)
        {
            Matchmaking.currentMatch.UnregisterHostedEntity(entity);
        }
    }

    // This function is automatically added to initialize a new entity when the
    // application recieves a notification for a replica entity.
    static public System.Object CreateReplica(Badumna.Match.Match match, EntitySource source, uint entityType)
    {
        switch ((EntityType)entityType)
        {
            case EntityType.Stinq:
                return Stinq.CreateInstance(Vector3.zero);
            case EntityType.ShitOgre:
                return ShitOgre.CreateInstance(Vector3.zero);
            case EntityType.CrapoDemon:
                return CrapoDemon.CreateInstance(Vector3.zero);
            case EntityType.Player:
                return Player.CreatePlayer(false);
			 case EntityType.Hero:
                return Hero.CreateInstance(false);
			case EntityType.EffectsController:
                Debug.Log ("registering effects controller");
				// Controller types are not instantiated: the replica is bound to the first
				// matching object already in the scene, and the result is null if the scene has
				// none.
				return GameObject.FindObjectOfType(typeof(EffectsController));
			case EntityType.GameController:
                return GameObject.FindObjectOfType(typeof(GameController));
            case EntityType.HeroController:
                return GameObject.FindObjectOfType(typeof(HeroController));
			case EntityType.MapController:
			    return GameObject.FindObjectOfType(typeof(MapController));
            case EntityType.EnemyController:
                return GameObject.FindObjectOfType(typeof(EnemyController));
            case EntityType.WaveController:
                return GameObject.FindObjectOfType(typeof(WaveController));
			case EntityType.ProjectileController:
                return GameObject.FindObjectOfType(typeof(ProjectileController));	
			case EntityType.ChatController:
                return GameObject.FindObjectOfType(typeof(ChatController));
            default:
				UnityEngine.Debug.Log("Unknown replica entity: " + (EntityType)entityType);
                return null;
        }
    }

    // This function is automatically added to destroy a replica instance when
    // the Badumna network notifis us that the replica is being removed.  
    static public void RemoveReplica(Badumna.Match.Match match, EntitySource source, System.Object replica)
    {
        MonoBehaviour monoBehaviour = replica as MonoBehaviour;
        if (monoBehaviour != null)
        {
            // The whole game object is destroyed, including scene controllers that CreateReplica
            // located rather than created.
            MonoBehaviour.Destroy(monoBehaviour.gameObject);
        }
        else
        {
            UnityEngine.Debug.Log("Cannot destroy replica " + replica);
        }
    }
    #endregion Class methods
}
