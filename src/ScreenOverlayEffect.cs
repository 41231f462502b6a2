using UnityEngine;

/// <summary>
/// Screen overlay effect. Can have sprite rotate and crawl down the screen.
/// </summary>
public class ScreenOverlayEffect : MonoBehaviour {
	/// <summary>
	/// The life.
	/// </summary>
	protected float life;
	/// <summary>
	/// The max life.
	/// </summary>
	protected float maxLife;
	/// <summary>
	/// The alpha.
	/// </summary>
	protected float alpha;
	/// <summary>
	/// The target intensity.
	/// </summary>
	protected float targetIntensity;
	/// <summary>
	/// The current intensity.
	/// </summary>
	protected float currentIntensity;

	/// <summary>
	/// The sprite.
	/// </summary>
	protected Sprite sprite;
	/// <summary>
	/// The rotates.
	/// </summary>
	public bool rotates;
	/// <summary>
	/// The scrolls.
	/// </summary>
	public bool scrolls;
	/// <summary>
	/// The jump scroll.
	/// </summary>
	public bool jumpScroll;
	/// <summary>
	/// The jump offset.
	/// </summary>
	protected float jumpOffset;
	/// <summary>
	/// The jump counter.
	/// </summary>
	protected float jumpCounter;

	/// <summary>
	/// The intensity grow M.
	/// </summary>
	public float intensityGrowM = 5f;
	/// <summary>
	/// The speed of rotation.
	/// </summary>
	public float rotateSpeed = 45f;

	/// <summary>
	/// The start lower pixel.
	/// </summary>
	protected float startLowerPixel = 512;
	/// <summary>
	/// The end lower pixel.
	/// </summary>
	protected float endLowerPixel = 2048;

	/// <summary>
	/// Appear the specified lifeTime and intensity.
	/// </summary>
	/// <param name='lifeTime'>
	/// Life time.
	/// </param>
	/// <param name='intensity'>
	/// Intensity.
	/// </param>
	public void Appear(float lifeTime, float intensity) {
		life = lifeTime;
		maxLife = life;
		targetIntensity = intensity;
		renderer.enabled = true;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake () {
		sprite = GetComponent<Sprite>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start () {
		sprite.SetColor(new Color(1f, 1f, 1f, 0f));
		startLowerPixel = sprite.lowerLeftPixel.y;
		// The scroll ends one sprite height past the texture's top.
		endLowerPixel = renderer.material.mainTexture.height
			+ sprite.pixelDimensions.y;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update () {
		if (life > 0) {
			if (rotates) {
				transform.Rotate(0, 0, rotateSpeed * Time.deltaTime,
					Space.Self);
			}
			life -= Time.deltaTime;
			// The intensity eases toward its target, then is scaled down over the last two thirds
			// of life.
			currentIntensity = Mathf.Lerp(currentIntensity,
				targetIntensity,
				Time.deltaTime * (targetIntensity) * intensityGrowM)
				* Mathf.Clamp01(life / maxLife * 1.5f);
			sprite.SetColor(new Color(1f, 1f, 1f,
				Mathf.Clamp01(currentIntensity)));

			float perc = 1 - life / maxLife;
			if (jumpScroll) {
				jumpCounter += Time.deltaTime;
				// Subtracting less than the 0.1 threshold keeps the counter above it, so the
				// jitter then repeats nearly every frame.
				if (jumpCounter > 0.1f) {
					jumpCounter -= (0.033f + Random.value * 0.01f);
					// A random vertical jitter of plus or minus 64 pixels.
					jumpOffset = 128
						* (0.5f - Random.value);
					sprite.SetLowerLeftPixel(
						(int) sprite.lowerLeftPixel.x,
						(int) (startLowerPixel
						+ jumpOffset
						+ sprite.pixelDimensions.y
						+ (endLowerPixel - startLowerPixel
						- sprite.pixelDimensions.y) * perc));
				}
			} else {
			// The lower-left pixel moves linearly from startLowerPixel plus one sprite height to
			// endLowerPixel as perc goes from 0 to 1.
			sprite.SetLowerLeftPixel(
				(int) sprite.lowerLeftPixel.x,
				(int) (startLowerPixel + sprite.pixelDimensions.y
				+ (endLowerPixel - startLowerPixel
				- sprite.pixelDimensions.y) * perc));
			}
		} else {
			renderer.enabled = false;
		}
	}
}
