using UnityEngine;

/// <summary>
/// More particles. Hackish, simple script to exponentially increase particle
/// emission.
/// </summary>
public class MoreParticles : MonoBehaviour {
	private ParticleEmitter pEmmitter;

	// Use this for initialization
	void Start () {
		pEmmitter = GetComponent<ParticleEmitter>();
		// Emission starts near zero and ramps up in Update.
		pEmmitter.minEmission = pEmmitter.maxEmission = 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		// Each second min rises by 1 and max by 2, until min reaches 180 after about 3 minutes.
		if (pEmmitter.minEmission < 180) {
			pEmmitter.minEmission += Time.deltaTime * 1f;
			pEmmitter.maxEmission += Time.deltaTime * 2f;
		}
	}
}
