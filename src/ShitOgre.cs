/*
 * Ranged ground enemy that charges up and then fires a plasma projectile at its target hero. While
 * Attacking, Update steps through attackPhase, then returns to Moving and thinks again. Think
 * decides on the host when no target is set, or on the machine whose local hero is the target.
 * That machine sends target, state and position to the others through SyncMonster, which enters
 * the matching mode.
 */
using Badumna;
using System;
using UnityEngine;
using Badumna.Autoreplication;

public class ShitOgre : GroundEnemy {

    protected State state;
    public float damage;
    public float projectileSpeed, projectileAOE;
    public Transform projectileReleasePoint;
    protected Animation anim;
    int attackPhase; // charge, shoot

    protected override void Awake() {
        base.Awake();
        anim = GetComponentInChildren<Animation>();
    }

    protected override void Update() {
        base.Update();

        if (state == State.Attacking) {
            // Setting thinkDelay to 1 on every attacking frame holds it there for the whole
            // attack.
            thinkDelay = 1;
            if (targetHero == null) {
                Think();
                return;
            }
            GetComponent<RVOController>().StopMoving();

            Vector3 target = targetHero.transform.position;
            // Flattens the target to this enemy's height so it turns only about the vertical axis,
            // easing by 10 times the frame time.
            target.y = transform.position.y;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target - transform.position), Time.deltaTime * 10);

            // Phase 0 starts the charge animation, phase 1 waits for it to end, and phase 2 fires
            // once and hands control back to Think.
            switch (attackPhase) {
                case 0:
                    anim.Play("charge_shoot");
                    attackPhase = 1;
                    break;
                case 1:
                    if (!anim.IsPlaying("charge_shoot")) {
                        attackPhase = 2;
                    }
                    break;
                case 2:
                    anim.Play("shoot");
                    // Aims from the release point at a spot one unit above the target's position.
                    ProjectileController.instance.FireCrapoPlasma_Local(projectileReleasePoint.transform.position,
                        Quaternion.LookRotation(targetHero.transform.position + Vector3.up - projectileReleasePoint.transform.position),
                        damage, projectileSpeed, projectileAOE);

                    attackDelayLeft = attackRate;
                    state = State.Moving;
                    Think();
                    break;
            }
        }
    }

    protected override void Think() {
        thinkDelay = 1;
        // With no target, only the host picks the closest hero. Other machines wait for
        // SyncMonster.
        if (targetHero == null && GameManager.IsHost) {
            targetHero = HeroController.GetClosestHero(transform.position);
            if (targetHero != null) {
                GetComponent<AIFollow>().target = targetHero.transform;
            }
        } else if (targetHero != null && Player.localPlayer.hero != null && targetHero == Player.localPlayer.hero) {
            // Attacks only with a clear line from the release point, an expired delay and an 80
            // percent roll. Otherwise it keeps moving and retargets the closest hero one time in
            // five.
            if (CanSeeHero(projectileReleasePoint.transform.position, targetHero) && attackDelayLeft <= 0 && UnityEngine.Random.value > .2f) {
                EnterAttackMode();
            } else {
                if (UnityEngine.Random.value > .2f) {
                    EnterMoveMode();
                } else {
                    print("find new target");
                    targetHero = HeroController.GetClosestHero(transform.position);
                    EnterMoveMode();
                }
            }
            RPCController.CallMethodOnOthers<Guid, int, Vector3>(SyncMonster, targetHero.GUID, (int)state, transform.position);
        }
    }

    protected override void MakeDeathEffects() {
        // Gibs fly along the last damage direction times 4, plus an upward push of 30 plus that
        // direction's length. A length of 5 gives 35 up.
        float knockMagnitude = lastDamageDirection.magnitude;

        EffectsController.CreateBloodGib(transform.position + Vector3.up * .5f, lastDamageDirection * 4 + Vector3.up * (30 + knockMagnitude), 5 + knockMagnitude, .25f, 70, .6f, .6f);
        EffectsController.CreateFleshGib(transform.position + Vector3.up * .5f, lastDamageDirection * 4 + Vector3.up * (30f + knockMagnitude), 5 + knockMagnitude, .25f, 50, 1, .6f);
        Sound.PlaySoundEffect(soundHolder.deathSounds, .6f, transform.position);
    }

    public static ShitOgre CreateInstance(Vector3 position) {
        GameObject o = Resources.Load("Enemies/Ogre") as GameObject;
        GameObject obj = (GameObject)Instantiate(o, position, Quaternion.identity);
        ShitOgre so = obj.GetComponent<ShitOgre>();

        // Only the host registers the ogre as a hosted entity.
        if (GameManager.IsHost) {
            EntityController.RegisterHostedEntity(so, EntityType.ShitOgre);
        }

        return so;
    }


    void EnterAttackMode() {
        // Resetting attackPhase makes the next Update start with the charge.
        GetComponent<AIFollow>().Stop();
        GetComponent<RVOController>().StopMoving();
        state = State.Attacking;
        attackPhase = 0;
    }

    void EnterMoveMode() {
        state = State.Moving;
        if (targetHero != null) {
            GetComponent<AIFollow>().target = targetHero.transform;
        }
        GetComponent<AIFollow>().Resume();
        anim.Play("walk");
    }

    [Replicable]
    void SyncMonster(Guid targetHeroGuid, int state, Vector3 position) {
        if (HeroController.GetHero(targetHeroGuid) != targetHero) {
            print("new target hero");
        }
        // The state arrives as an int and is cast back, and the position is snapped rather than
        // smoothed.
        targetHero = HeroController.GetHero(targetHeroGuid);
        this.state = (State)state;
        transform.position = position;
        GetComponent<AIFollow>().target = targetHero.transform;
        if (this.state == State.Attacking) {
            EnterAttackMode();
        } else if (this.state == State.Moving) {
            EnterMoveMode();
        }
        print("received sync, " + this.state);
    }
}
