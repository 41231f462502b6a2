using UnityEngine;

/// <summary>
/// Simple decal.
/// </summary>
public class SimpleDecal : MonoBehaviour {
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start() {
	}

	/// <summary>
	/// Sets the decal color.
	/// </summary>
	/// <param name='c1'>
	/// Color one.
	/// </param>
	/// <param name='c2'>
	/// Color two. The color to fade to.
	/// </param>
	public virtual void SetColor(Color c1, Color c2) {
	}

	/// <summary>
	/// Destroies the self.
	/// </summary>
	public void DestroySelf() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Removes itself from the decal system.
	/// </summary>
	protected void RemoveSelf () {
		// Goes through the system so the list entry and the object are removed together.
		SimpleDecalSystem.RemoveDecal(this);
	}
}
