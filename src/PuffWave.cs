using UnityEngine;

/// <summary>
/// Puff wave. Delays the start of a puff, enabling a sequence of puffs.
/// </summary>
public class PuffWave : MonoBehaviour {
	/// <summary>
	/// The mesh puff.
	/// </summary>
	public MeshPuff meshPuff;
	/// <summary>
	/// The delay.
	/// </summary>
	public float delay;
	/// <summary>
	/// The fade offset.
	/// </summary>
	[HideInInspector]
	public float fadeOffset;
	/// <summary>
	/// The create dirt gibs.
	/// </summary>
	public bool createDirtGibs;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		if (delay > 0) {
			// The puff is kept inactive so its animation starts only after the delay.
			meshPuff.gameObject.SetActive(false);
		}
		if (fadeOffset != 0) {
			meshPuff.startFadeOffset = fadeOffset;
		}
		// Lets MeshPuff destroy this wave object, and so the puff child with it, when the
		// animation ends.
		meshPuff.destroyOther = gameObject;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		if (delay > 0) {
			delay -= Time.deltaTime;
			if (delay <= 0) {
				meshPuff.gameObject.SetActive(true);
				enabled = false;

				if (createDirtGibs) {
					// A low inv gives a high upward launch and a small last argument; a high inv
					// gives the reverse.
					float inv = Random.value;
					EffectsController.CreateStoneGib(transform.position
						+ Vector3.up * 0.3f,
						Vector3.up * (8 + (1 - inv) * 15),
						3 + Random.value * 4, 1, Random.Range(1, 3),
						0.2f + inv * inv * 0.8f);
				}
			}
		}
	}
}
