using UnityEngine;

/// <summary>
/// Sprite that grows from startSize to maxSize over its life, optionally fading, then destroys
/// itself.
/// </summary>
public class GrowSprite : MonoBehaviour {
	protected Sprite sprite;
	public float maxSize = 2f;
	public float startSize = 0.4f;
	public float life = 0.5f;
	protected float maxLife = 0.5f;
	public bool fade = true;

	protected float delay = 0;

	/// <summary>
	/// Restart the specified life, startSize, endSize and fades.
	/// </summary>
	/// <param name='life'>
	/// Life.
	/// </param>
	/// <param name='startSize'>
	/// Start size.
	/// </param>
	/// <param name='endSize'>
	/// End size.
	/// </param>
	/// <param name='fades'>
	/// Fades.
	/// </param>
	public void Restart(float life, float startSize, float endSize,
		bool fades, float delay) {
		maxSize = endSize;
		this.startSize = startSize;
		this.life = life;
		maxLife = life;
		sprite.SetSize(startSize, startSize);
		this.fade = fades;
		this.delay = delay;
		if (delay > 0) {
			// Hidden until the delay runs out in Update.
			renderer.enabled = false;
		}
	}
	
	void Awake () {
		sprite = GetComponent<Sprite>();
		maxLife = life;
	}

	void Update () {
		if (delay > 0) {
			delay -= Time.deltaTime;
			if (delay <= 0) {
				renderer.enabled = true;
			}
		} else {
			life -= Time.deltaTime;

			if (life < 0) {
				Destroy(gameObject);
			} else {
				// perc runs 0 to 1 over the life.
				float perc = 1 - life / maxLife;
				float size = Mathf.Lerp(startSize, maxSize, perc);
				sprite.SetSize(size, size);
				if (fade) {
					// Alpha stays 1 for the first half of life, then falls linearly to 0. For
					// example, at perc 0.75 alpha is 0.5.
					float alpha = Mathf.Clamp01((1 - perc) * 2);
					sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b,  alpha));
				}
			}
		}
	}
}
