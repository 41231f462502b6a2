using UnityEngine;

/// <summary>
/// Fades the screen to solid, then loads nextScene.
/// </summary>
public class Fader : MonoBehaviour
{
	public static string nextScene;
	
	float duration;
	float elapsed;
	
	public static void FadeSolid(float seconds)
	{
		Fader fader = new GameObject("Fader").AddComponent<Fader>();
		fader.duration = seconds;
	}
	
	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			Application.LoadLevel(nextScene);
			enabled = false;
		}
	}
	
	void OnGUI()
	{
		// Alpha grows from clear to solid over the fade.
		GUI.color = new Color(0, 0, 0, Mathf.Clamp01(elapsed / duration));
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
	}
}
