/*
 * Drives a networked player hero, with one copy per machine and Setup deciding whether this copy
 * is the local one that reads input. The local copy chooses and fires weapons. It runs each action
 * itself and then repeats it on the other machines through RPCController. Position, facing and
 * look pitch replicate as smoothed properties. Damage lands only on the local hero, and when the
 * health bar empties, Die runs on every machine. Each hero joins HeroController's list in Awake
 * and leaves it on destroy.
 */
using Badumna;
using Badumna.Autoreplication;
using System;
using UnityEngine;

public class Hero : LocalEntity {

    public Camera eyeCamera;    
    public Transform lookTransform;
    public GameObject thirdpersonWeaponMeshBase;
    public GameObject[] modelPieces;
    public Weapon shotgun, rocketLauncher, rocketChainsawLauncher;
    public Weapon currentWeapon;
    public Guid guid;
    public WeaponType desiredWeapon;
    public Sprite crossHair;
    protected float lastDamageTime;
    public SoundHolder soundHolder;

    void Awake() {
        // Turns the hero 180 degrees on Y, the same rotation CreateInstance spawns it with.
        transform.eulerAngles = new Vector3(0, 180, 0);
        if (HeroController.instance != null) {
            HeroController.instance.heroes.Add(this);
        } else {
            Debug.LogWarning("No HeroController");
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (HeroController.instance != null) {
            HeroController.instance.heroes.Remove(this);
        }
    }

    #region RPCs and Sync Vars
    /// <summary>
    /// Position, Orientation and LookTransform are read on the owning machine and written on remote
    /// copies, with interpolation set to 200 and extrapolation off.
    /// </summary>
    [Replicable, Smoothing(Interpolation = 200, Extrapolation = 0)]
    public Badumna.DataTypes.Vector3 Position
    {
        get { return gameObject.transform.position.ToBadumnaVec(); }
        set { gameObject.transform.position = value.ToUnityVec(); }
    }

    [Smoothing(Interpolation = 200, Extrapolation = 0), Replicable]
    public float Orientation
    {
        get { return gameObject.transform.localRotation.eulerAngles.y; }
        set { gameObject.transform.localRotation = Quaternion.AngleAxis(value, Vector3.up); }
    }

    [Replicable, Smoothing(Interpolation = 200, Extrapolation = 0)]
    public float LookTransform {
        // Sends the pitch shifted by -90 degrees and wrapped into 0..360, so a local x rotation of
        // 30 becomes -60 and then 300. The setter adds the 90 back.
        get {
            float r = lookTransform.transform.localRotation.eulerAngles.x;
            r -= 90;
            if (r < 0) r += 360;
            if (r > 360) { r -= 360; }
            return r;
        }
        set {
            float r = value;
            r += 90;
            lookTransform.transform.localRotation = Quaternion.AngleAxis(r, Vector3.right);
        }
    }

    [Replicable]
    public Guid GUID {
        get { return guid; }
        set { MonoBehaviour.print("guid set to " + guid.ToString()); guid = value; }
    }

    void Update() {
        // Only the local copy reads input and starts switches. Remote copies switch only when the
        // RPC arrives.
        if (isLocal) {
            CheckInput();
            // A switch waits until the current weapon allows it. It then runs here and on the
            // other machines with the same desired type.
            if (currentWeapon.Type != desiredWeapon && currentWeapon.canSwitch) {
                SwitchWeapon(desiredWeapon);
                RPCController.CallMethodOnOthers<WeaponType>(SwitchWeapon, desiredWeapon);
            }
        }
    }

    [Replicable]
    private void SwitchWeapon(WeaponType DesiredWeapon) {
        desiredWeapon = DesiredWeapon;
        Weapon newWeapon = GetWeapon(desiredWeapon);
        // An unavailable weapon resets desiredWeapon to the current type, so Update stops retrying
        // the switch.
        if (newWeapon.isAvailable) {
            currentWeapon.Deactivate();
            currentWeapon = newWeapon;
            // Every copy swaps its current weapon, but only the local one activates the new one.
            if (isLocal) { currentWeapon.Activate(); }
        } else {
            desiredWeapon = currentWeapon.Type;
        }

    }

    private void CheckInput() {
        if (Application.isEditor) {
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                desiredWeapon = WeaponType.Shotgun;
            }

            if (Input.GetKeyDown(KeyCode.Alpha2)) {
                desiredWeapon = WeaponType.RocketLauncher;
            }

            if (Input.GetKeyDown(KeyCode.Alpha3)) {
                desiredWeapon = WeaponType.RocketChainsawLauncher;
            }
        }


        // Fires on each frame the left button is held and the cooldown has passed, locally first
        // and then on the other machines.
        if (Input.GetMouseButton(0) && currentWeapon.HasCooledDown()) {
            FireWeapon();
            RPCController.CallMethodOnOthers(FireWeapon);
        }
    }

    [Replicable]
    private void FireWeapon() {
        currentWeapon.Fire();
    }
    #endregion

    public Weapon GetWeapon(WeaponType type) {
        switch (type) {
            case WeaponType.RocketLauncher: return rocketLauncher;
            case WeaponType.Shotgun: return shotgun;
            case WeaponType.RocketChainsawLauncher: return rocketChainsawLauncher;
        }
        Debug.LogError("Double click error. Fix obvious omission.");
        return null;
    }

    #region stinq thing shit

    public void ChangeStinqTarget() {
        RaycastHit hit;
        // Casts a ray from the camera through the mouse. On a hit, it sets the shared target on
        // every machine, this one included.
        if (Physics.Raycast(eyeCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
            RPCController.CallMethodOnAll<Badumna.DataTypes.Vector3>(SetTarget, hit.point.ToBadumnaVec());
        }
    }

    [Replicable]
    public void SetTarget(Badumna.DataTypes.Vector3 position) {
        HeroController.instance.stinqTarget.position = position.ToUnityVec();
    }
    #endregion

    public override void Setup(bool IsLocal, EntityType entityType) {
        base.Setup(IsLocal, entityType);

        // The eye camera starts off and only the local hero turns it back on, so remote heroes
        // never render.
        eyeCamera.gameObject.SetActive(false);
        currentWeapon = shotgun;
        if (IsLocal) {
            currentWeapon.Activate();
            eyeCamera.gameObject.SetActive(true);
            // Only the local copy makes a guid. Remote copies receive theirs through the
            // replicated GUID property.
            guid = Guid.NewGuid();
            foreach (GameObject piece in modelPieces) {
                piece.layer = LayerMask.NameToLayer("LocalPlayer");
            }
        } else {
            // Remote copies lose mouse look, PlayerMover and the audio listener, so only
            // replicated values move them.
            foreach (MouseLook mouseLook in GetComponentsInChildren<MouseLook>()) {
                mouseLook.enabled = false;
            }
            Destroy(gameObject.GetComponent<PlayerMover>());
            Destroy(GetComponent<AudioListener>());
        }
    }

    public bool IsDead;
    /// <summary>
    /// Needs a PlayerMover, which Setup keeps only on the local hero.
    /// </summary>
    public void Knock(Vector3 impulse){
        GetComponent<PlayerMover>().KnockBack(impulse);
}
    public static Hero CreateInstance(bool local) {
        Vector3 spawnPos = MapController.GetRandomPlayerSpawnPosition();
        GameObject o = Resources.Load("Player/Hero") as GameObject;
        Hero h = (Instantiate(o, spawnPos, Quaternion.AngleAxis(180, Vector3.up)) as GameObject).GetComponent<Hero>();
        h.Setup(local, EntityType.Hero);
        return h;
    }

    [Replicable]
    public void Die() {
        IsDead = true;
        StartCoroutine(RunDeath());
    }

    System.Collections.IEnumerator RunDeath() {
        // Disabling this component stops Update, so a dead hero no longer reads input or fires.
        enabled = false;
        GetComponent<HeroAnimation>().Die();
        // Only the local hero still has a PlayerMover. It waits until the hero is grounded before
        // disabling movement, while remote copies skip ahead.
        if (GetComponent<PlayerMover>() != null) {
            while (!GetComponent<PlayerMover>().IsTouchingGround()) {
                yield return null;
            }
            GetComponent<PlayerMover>().enabled = false;
        }
        eyeCamera.transform.Rotate(Vector3.forward, 90);
        currentWeapon.Deactivate();
        yield return null;
    }

    public void TakeDamage(float damage, Vector3 knock) {
        // Hurts only the local player's hero, and at most once every 1.1 seconds. Of hits at 5.0
        // and 5.5 seconds, only the first counts.
        if (this == Player.localPlayer.hero && Time.time - lastDamageTime > 1.1f) {
            GetComponent<PlayerMover>().KnockBack(knock);

            // From a value of 1, six hits give 1 - 6 * 0.16667, just under zero, so the sixth hit
            // kills.
            HealthBar.instance.Value -= .16667f;
            ScreenShake.Shake(1f, .3f, 1.5f, transform.position);
            FPSEffectsController.DistortCamera(.8f, 1f);
            Sound.PlaySoundEffect(soundHolder.hitSounds, .4f, transform.position);

            lastDamageTime = Time.time;
            if (HealthBar.instance.Value <= 0f) {
                // Moving lastDamageTime 100 seconds ahead blocks further damage for about 101
                // seconds.
                lastDamageTime = Time.time + 100f;
                if (isLocal) { RPCController.CallMethodOnAll(Die); }
            }
        }
    }

    public void ShowCrossHair(Material crossHairMaterial) {
        if (isLocal) {
            CrossHair.SetMaterial(crossHairMaterial);
        }
    }


}
