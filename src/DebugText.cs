/*
 * Shows short-lived text labels at world positions. Awake stores the component in a static
 * instance, and AddDebugText adds entries to it, so a DebugText must exist and have woken before
 * any call. Each frame, Update counts down every entry's duration and removes the ones that have
 * expired. OnGUI projects each remaining entry to the screen and skips entries that are behind the
 * camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugText : MonoBehaviour
{
    class DebugTextEntry
    {
        public float duration;
        public Vector3 worldPos;
        public string text = "not set";
    }

    public static DebugText instance;

    private List<DebugTextEntry> debugTexts = new List<DebugTextEntry>();
    private Camera cam;

    private void Awake()
    {
        instance = this;
    }

    private Camera MainCamera()
    {
        if (cam == null)
        {
            // The first camera found is cached and then reused by every later draw.
            cam = FindObjectOfType(typeof (Camera)) as Camera;
        }
        return cam;
    }

    void Update()
    {
        UpdateDebugText();
    }

    void OnGUI()
    {
        DrawDebugTexts();
    }

    private void DrawDebugTexts()
    {
        for (int i = debugTexts.Count - 1; i >= 0; i--)
        {
            Vector3 dir = debugTexts[i].worldPos - MainCamera().transform.position;
            dir.Normalize();
            // A dot product of zero or less means the point is beside or behind the camera, where
            // WorldToScreenPoint would give a mirrored position.
            if (Vector3.Dot(dir, MainCamera().transform.forward) <= 0)
            {
                continue;
            }

            int size = GUI.skin.label.fontSize;
            Vector3 screenPos = MainCamera().WorldToScreenPoint(debugTexts[i].worldPos);
            Color old = GUI.color;
            GUI.color = Color.white;
            // Screen coordinates start at the bottom and GUI coordinates start at the top, so y is
            // flipped: at a height of 600, a screenPos.y of 100 draws at 500.
            GUI.Label(new Rect(screenPos.x, Screen.height - screenPos.y, 30, 30), debugTexts[i].text);
            GUI.color = old;
            GUI.skin.label.fontSize = size;
        }
    }

    private void UpdateDebugText()
    {
        // The loop walks backwards so that RemoveAt does not shift the entries still to be
        // visited.
        for (int i = debugTexts.Count - 1; i >= 0; i--)
        {
            // An entry is removed on the first update after its duration reaches zero.
            if (debugTexts[i].duration <= 0)
            {
                debugTexts.RemoveAt(i);
            }
            else
            {
                debugTexts[i].duration -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// The duration is in seconds, because Update subtracts Time.deltaTime from it.
    /// </summary>
    public static void AddDebugText(string text, Vector3 worldPos, float duration)
    {
        var d = new DebugTextEntry();
        d.text = text;
        d.worldPos = worldPos;
        d.duration = duration;
        instance.debugTexts.Add(d);
    }
}
