using UnityEngine;

public class FPSEffectsController : MonoBehaviour {

	public static FPSEffectsController instance;

	public ScreenOverlayEffect displacementOverlay;

	public ParticleEmitter rushParticles;
	
	void Awake()
	{
		instance = this;
		SimpleMath.SetupLookupTables();
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.F1))
		{
			// Toggles between normal speed and one-tenth slow motion; any scale at or below 0.5
			// returns to 1.
			if(Time.timeScale > 0.5f)
			{
				Time.timeScale = 0.1f;
			}
			else
			{
				Time.timeScale = 1f;
			}
		}
		
	}

	public static void RushParticles(bool on)
	{
		instance.rushParticles.emit = on;
	}

	public static void DistortCamera(float lifeTime, float intensity)
	{
		instance.displacementOverlay.Appear(lifeTime, intensity);
	}
}
