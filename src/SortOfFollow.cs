/*
 * Holds shared camera state behind a static instance set in Awake: the follow position, the zoom
 * applied to three orthographic cameras, and the shake values that Shake starts and LateUpdate
 * decays.
 */
using System;
using UnityEngine;

public class SortOfFollow : MonoBehaviour {

    public Transform followT;
    public Camera mainCamera;
    public Camera displacementCamera, backGroundCamera;
    protected static SortOfFollow instance;
    protected Vector3 followPosLerp;
    public static Vector3 followPos;
    public static float zoomLevel = 1f;
    protected bool hasFollowed;
    public static bool controlledByTriggerAction;

    protected static float sinXRate, sinYRate, sinXCounter, sinYCounter, shakeM;

    /// <summary>
    /// Each shake draws new sine rates: 52 to 116 for X and 30 to 94 for Y.
    /// </summary>
    public static void Shake(float m) {
        shakeM = m;
        sinXRate = 52f + UnityEngine.Random.value * 64f;
        sinYRate = 30f + UnityEngine.Random.value * 64f;
    }

    void Awake() {
        SimpleMath.SetupLookupTables();

        followPos = new Vector3(256, 196, 0);
        transform.position = new Vector3(followPos.x, followPos.y, transform.position.z);

        instance = this;
    }

    public static void SetZoomLevel(float zoom) {
        // Each camera's size becomes 128 times the zoom, so zoom 2 gives 256. Needs Awake to have
        // set instance.
        float size = 128f * zoom;
        zoomLevel = zoom;
        instance.mainCamera.orthographicSize = size;
        instance.displacementCamera.orthographicSize = size;
        instance.backGroundCamera.orthographicSize = size;

    }





    void LateUpdate() {
        float dt = Mathf.Clamp(Time.deltaTime, 0, .0334f);

        sinXCounter += sinXRate * dt;
        sinYCounter += sinYRate * dt;

        // Rates shrink by 4 times the capped frame time, about 13 percent per frame at 0.0334
        // seconds.
        sinXRate *= 1 - dt * 4;
        sinYRate *= 1 - dt * 4;

        if (shakeM > 0) {
            shakeM -= dt;
            if (shakeM <= 0) {
                shakeM = 0;
            }
        }
    }


}
