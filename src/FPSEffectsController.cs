/*
 * Scene singleton for first-person screen effects. Awake registers the instance, and the static
 * calls toggle rush particle emission or ask the overlay to distort the view.
 */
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
	
	public static void RushParticles(bool on)
	{
		instance.rushParticles.emit = on;
	}

	public static void DistortCamera(float lifeTime, float intensity)
	{
		instance.displacementOverlay.Appear(lifeTime, intensity);
	}
}
