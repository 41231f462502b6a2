/*
 * Scatters the particles of the last-started emitter via a static call, usable only after Start
 * has set the instance.
 */
using UnityEngine;

public class RandomParticles : MonoBehaviour {
	private ParticleEmitter pEmitter;

	private static RandomParticles instance;

	// Use this for initialization
	void Start () {
		pEmitter = GetComponent<ParticleEmitter>();
		instance = this;
	}

	public static void StrobeParticles() {
		Particle[] particles = instance.pEmitter.particles;
		for (int i = 0; i < particles.Length; i ++) {
			// Each particle lands at random with x and z in -54..54 and y in 0.2..12.2.
			particles[i].position = new Vector3(-54 + Random.value * 108,
				0.2f + Random.value * 12,
				-54 + Random.value * 108);
		}
		instance.pEmitter.particles = particles;
	}

	// Update is called once per frame
	void Update () {
	}
}
