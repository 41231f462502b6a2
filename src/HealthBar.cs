/*
 * Keeps a static reference to the health bar, set when Awake runs.
 */
using UnityEngine;

public class HealthBar : ValueBar {

    public static HealthBar instance;

    protected override void Awake() {
        base.Awake();
        instance = this;
    }

}
