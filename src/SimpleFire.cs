using UnityEngine;

/// <summary>
/// Simple fire. Spawns smokeballs so as to not allocate memory and remove it
/// later, or grow a bunch of inactive garbage objects.
/// </summary>
public class SimpleFire : MonoBehaviour {
	/// <summary>
	/// The fires.
	/// </summary>
	public Animation[] fires;
	/// <summary>
	/// The fire counter.
	/// </summary>
	protected float fireCounter;
	/// <summary>
	/// The index of the fire we're spawning.
	/// </summary>
	protected int fireIndex;
	/// <summary>
	/// The life of this fire.
	/// </summary>
	public float life = 10;
	/// <summary>
	/// The rate to spawn fire.
	/// </summary>
	public float fireRate = 0.14f;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		for (int i = 0; i < fires.Length; i ++) {
			fires[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the fire in the index to active.
	/// </summary>
	/// <param name='index'>
	/// The index.
	/// </param>
	protected void SetFireActive(ref int index) {
		// Searches at most one full lap past the last index for an inactive fire; if all are
		// active, nothing spawns.
		for (int a = 0; a < fires.Length; a ++) {
			index = index + 1;
			// The index only ever grows, and the modulo wraps it.
			if (!fires[index % fires.Length].gameObject.activeSelf) {
				fires[index % fires.Length].gameObject.SetActive(true);
				fires[index % fires.Length].Play();
				fires[index % fires.Length]["Burn"].speed = 0.8f
					+ Random.value * 0.4f;
				return;
			}
		}
	}

	/// <summary>
	/// Deactivates the stopped fires.
	/// </summary>
	protected void DeactivateStoppedFires() {
		for (int a = 0; a < fires.Length; a ++) {
			if (fires[a].gameObject.activeSelf && !fires[a].isPlaying) {
				fires[a].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		DeactivateStoppedFires();
		fireCounter += Time.deltaTime;
		if (fireCounter > fireRate) {
			// Subtracting a random 0.5 to 1.5 times the rate jitters the spawn interval.
			fireCounter -= fireRate * (0.5f + Random.value);
			SetFireActive(ref fireIndex);
		}
	}
}
