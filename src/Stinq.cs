/*
 * Melee ground enemy that hurts whichever hero is local to the machine running this copy. Each
 * machine checks only its own hero in Update, so no damage RPC is needed. In Think, the host picks
 * the closest hero when none is set, and the machine whose hero is targeted re-picks the closest
 * on each think. Both send the choice and a position through SyncMonster.
 */
using Badumna;
using Badumna.Autoreplication;
using UnityEngine;
using Badumna.Autoreplication.Serialization;
using System;

public class Stinq : GroundEnemy {

    public float damage;

    protected override void Update() {
        base.Update();

        // Strikes only once attackDelayLeft has dropped below zero.
        if (attackDelayLeft >= 0) { return; }
        if (Player.localPlayer.hero != null && Vector3.Distance(transform.position, Player.localPlayer.hero.transform.position) < maxAttackRange) {
            // The knock vector points from the hero toward this Stinq and its length equals
            // damage, so damage 2 gives a two-unit push.
            Player.localPlayer.hero.TakeDamage(damage, (transform.position - Player.localPlayer.hero.transform.position).normalized * damage);
            attackDelayLeft = attackRate;
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        // The run animation plays at 10 times the inferred speed, so a speed of 0.1 plays at
        // normal rate.
        animation["run"].speed = inferredSpeed * 10;
    }

    protected override void Think() {
        thinkDelay = 1;
        if (GameManager.IsHost && targetHero == null) {
            targetHero = HeroController.GetClosestHero(transform.position);
            if (targetHero != null) {
                GetComponent<AIFollow>().target = targetHero.transform;
                RPCController.CallMethodOnOthers<Guid, Vector3>(SyncMonster, targetHero.GUID, transform.position);
            }
        } else if (targetHero != null && Player.localPlayer.hero == targetHero) {
            // The targeted machine re-picks the closest hero on each think and tells the others.
            targetHero = HeroController.GetClosestHero(transform.position);
            RPCController.CallMethodOnOthers<Guid, Vector3>(SyncMonster, targetHero.GUID, transform.position);
        }
    }

    public override bool TakeDamage(float damage, Vector3 knockBack) {
        return base.TakeDamage(damage, knockBack);
    }

    [Replicable]
    void SyncMonster(Guid targetHeroGuid, Vector3 pos) {
        // Adopts the sender's target and snaps to its position.
        targetHero = HeroController.GetHero(targetHeroGuid);
        GetComponent<AIFollow>().target = targetHero.transform;
        transform.position = pos;
    }

    public static Stinq CreateInstance(Vector3 position) {
        GameObject o = Resources.Load("Enemies/Stinq") as GameObject;
        GameObject obj = (GameObject)Instantiate(o, position, Quaternion.identity);
        Stinq stinq = obj.GetComponent<Stinq>();

        if (GameManager.IsHost) {
            EntityController.RegisterHostedEntity(stinq, EntityType.Stinq);
        }

        return stinq;
    }

    protected override void MakeDeathEffects() {
        float knockMagnitude = lastDamageDirection.magnitude;

        EffectsController.CreateBloodGib(transform.position + Vector3.up * .5f, lastDamageDirection * 4 + Vector3.up * (30 + knockMagnitude), 5 + knockMagnitude, .25f, 40, .6f, .6f);
        EffectsController.CreateFleshGib(transform.position + Vector3.up * .5f, lastDamageDirection * 4 + Vector3.up * (30f + knockMagnitude), 5 + knockMagnitude, .25f, 27, .7f, .6f);
        Sound.PlaySoundEffect(soundHolder.deathSounds, .6f, transform.position);
    }
}
