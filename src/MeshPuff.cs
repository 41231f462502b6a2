using UnityEngine;


/// <summary>
/// Mesh puff. Spawns a mesh animation, animates it, then destroys itself.
/// </summary>
public class MeshPuff : MonoBehaviour {
	/// <summary>
	/// The animation.
	/// </summary>
	public Animation anim;
	/// <summary>
	/// The destroy other.
	/// </summary>
	[HideInInspector]
	public GameObject destroyOther;
	/// <summary>
	/// The fade color.
	/// </summary>
	public bool fadeColor = false;
	/// <summary>
	/// The start fade offset.
	/// </summary>
	[HideInInspector]
	public float startFadeOffset;
	/// <summary>
	/// The anim speed.
	/// </summary>
	public float animSpeed = 1;
	/// <summary>
	/// The start color.
	/// </summary>
	public Color startColor = Color.white;
	/// <summary>
	/// The end color.
	/// </summary>
	public Color endColor = Color.grey;
	/// <summary>
	/// The name of the anim.
	/// </summary>
	public string animName = string.Empty;
	/// <summary>
	/// The random speed.
	/// </summary>
	public bool randomSpeed = false;
	/// <summary>
	/// The renderers.
	/// </summary>
	public Renderer[] renderers;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Speed is changed only on a clip named "Puff"; other clip names leave animSpeed unused.
		if ((animSpeed != 1) || (randomSpeed)) {
			if (anim["Puff"] != null) {
				if (randomSpeed) {
					anim["Puff"].speed = animSpeed
						* (0.75f + Random.value * 0.5f);
				} else {
					anim["Puff"].speed = animSpeed;
				}
			} else {
				Debug.LogError("Weirdly named anim");
			}
		}
		if (!anim.isPlaying) {
			anim.Play(PlayMode.StopAll);
		}
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// When the animation ends, the owning PuffWave object, if set, is destroyed instead of
		// this one.
		if (!anim.isPlaying) {
			if (destroyOther != null) {
				Destroy(destroyOther);
			} else {
				Destroy(gameObject);
			}
		} else if (fadeColor) {
			Color colorlerp;
			// With a named clip the fade is sped up by 1.2 and shifted by startFadeOffset.
			// Color.Lerp clamps t, so the color holds at endColor once t reaches 1.
			if (animName.Length > 1) {
				colorlerp = Color.Lerp(startColor, endColor,
					startFadeOffset + anim[animName].normalizedTime * 1.2f);
			} else {
				colorlerp = Color.Lerp(startColor, endColor,
					anim["Puff"].normalizedTime);
			}
			// An empty renderers array falls back to this object's own renderer.
			if (renderers.Length > 0) {
				foreach (Renderer renderer in renderers) {
					renderer.material.SetColor("_Color", colorlerp);
				}
			} else {
				base.renderer.material.SetColor("_Color", colorlerp);
			}
		}
	}
}
