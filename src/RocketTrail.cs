using UnityEngine;

/// <summary>
/// Rocket trail.
/// </summary>
public class RocketTrail : MonoBehaviour {
	/// <summary>
	/// The last position.
	/// </summary>
	protected Vector3 lastPos;

	/// <summary>
	/// The trail time.
	/// </summary>
	public float trailTime = 0.6f;
	/// <summary>
	/// The scale.
	/// </summary>
	public float scale = 0.11f;

	/// <summary>
	/// The delay.
	/// </summary>
	public float delay = 0;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		lastPos = transform.position;
	}

	/// <summary>
	/// Procedure to do after all scripts have update ran. Updates the smoke.
	/// </summary>
	void LateUpdate () {
		if (delay <= 0) {
			Vector3 dist = transform.position - lastPos;
			float distance = dist.magnitude;
			
			// One smoke ball for each 0.25 units travelled. For example, 1 unit gives 4 balls.
			int more = (int) (distance / 0.25f);
			// At most 400 balls are made per frame.
			int maximum = 400;
			Vector3 pos = lastPos;
			for (int i = 1; i <= more && maximum > 0; i ++) {
				maximum --;
				pos += dist / more;
				EffectsController.CreateSmokeBall(pos, 0.1f, trailTime, 1.5f,
					false);
			}
			// Set to the last spawned point, so distance left over from this frame is carried into
			// the next one.
			lastPos = pos;

		} else {
			// Follows the object while delayed, so no trail bridges the delay.
			lastPos = transform.position;
			delay -= Time.deltaTime;
		}
	}
}
