using UnityEngine;

/// <summary>
/// More particles. Hackish, simple script to exponentially increase particle
/// emission.
/// </summary>
public class MoreParticles : MonoBehaviour {
	private ParticleEmitter pEmitter;

	// Use this for initialization
	void Start () {
		pEmitter = GetComponent<ParticleEmitter>();
		// Emission starts near zero and ramps up in Update.
		pEmitter.minEmission = pEmitter.maxEmission = 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		// Each second min rises by 1 and max by 2, until min reaches 180 after about 3 minutes.
		if (pEmitter.minEmission < 180) {
			pEmitter.minEmission += Time.deltaTime * 1f;
			pEmitter.maxEmission += Time.deltaTime * 2f;
		}
	}
}
