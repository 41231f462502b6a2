using UnityEngine;

/// <summary>
/// Smoke object. Moves around and fades from fire to smoke.
/// </summary>
public class SmokeObject : MonoBehaviour {
	/// <summary>
	/// The sin value X counter.
	/// </summary>
	protected float xSinCounter;
	/// <summary>
	/// The sin value Z counter.
	/// </summary>
	protected float zSinCounter;
	/// <summary>
	/// The x sin speed.
	/// </summary>
	protected float xSinSpeed;
	/// <summary>
	/// The z sin speed.
	/// </summary>
	protected float zSinSpeed;

	/// <summary>
	/// The velocity.
	/// </summary>
	protected Vector3 velocity;

	/// <summary>
	/// The ground layer.
	/// </summary>
	protected LayerMask groundLayer;

	/// <summary>
	/// If it collides with ground or not.
	/// </summary>
	public bool collidesWithGround;
	/// <summary>
	/// The speed to move maximally.
	/// </summary>
	public float speed = 2f;
	/// <summary>
	/// The speed of wobbling. 0 is straight up.
	/// </summary>
	public float wobbleSpeed = 0.7f;
	/// <summary>
	/// The life of this object.
	/// </summary>
	public float life = 1.5f;
	/// <summary>
	/// The max life this object can have.
	/// </summary>
	protected float maxLife = 1.5f;

	/// <summary>
	/// The start scale.
	/// </summary>
	protected float startScale = 1f;

	/// <summary>
	/// The fire hot color.
	/// </summary>
	public Color fireHotColor = Color.yellow;
	/// <summary>
	/// The fire cool color.
	/// </summary>
	public Color fireCoolColor = Color.red;
	/// <summary>
	/// The smoke cool color.
	/// </summary>
	public Color SmokeCoolColor = Color.grey;
	/// <summary>
	/// The smoke hot color. Very dirty.
	/// </summary>
	public Color SmokeHotColor = Color.black;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Mask for the "Terrain" layer only.
		groundLayer = 1 << LayerMask.NameToLayer("Terrain");
		xSinCounter = Random.value * 10;
		zSinCounter = Random.value * 10;
		xSinSpeed = 2 + Random.value * 2;
		zSinSpeed = 2 + Random.value * 2;
		velocity = Random.onUnitSphere * speed;
		SimpleMath.SetupLookupTables();
		maxLife = life;
		startScale = transform.localScale.x;
		// The object starts at half scale and grows in the first phase of Update.
		transform.localScale = Vector3.one * 0.5f * startScale;

		renderer.material.SetColor("_Color", fireHotColor);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		float dt = Time.deltaTime;
		xSinCounter += xSinSpeed * dt;
		zSinCounter += zSinSpeed * dt;

		// Ground collision deflection, to accommodate fire that spawns on the
		// ground, and otherwise would just headbutt heaven's door. Want it
		// to look natural, so deflect it a little bit.
		if (collidesWithGround) {
			Vector3 dist = velocity * dt;
			RaycastHit hit;
			// The ray starts one step behind and reaches two steps plus the object's size, so a
			// fast ball does not pass through the ground.
			if (Physics.Raycast(transform.position - dist, velocity, out hit,
				dist.magnitude * 2 + transform.localScale.x, groundLayer)) {
				// The object bounces off the ground along the surface normal at speed 2.
				velocity = hit.normal * 2;
			}
		}

		transform.position += new Vector3(velocity.x
			+ SimpleMath.Sin(xSinCounter) * wobbleSpeed,
			velocity.y,
			velocity.z + SimpleMath.Sin(zSinCounter) * wobbleSpeed) * dt;
		// Damps velocity by about dt per frame and adds an upward drift of 3 per second squared.
		velocity = velocity * (1 - dt) + Vector3.up * dt * 3;

		life -= dt;
		if (life > 0) {
			// perc goes from 1 down to 0.
			float perc = life / maxLife;
			// First 20%. Color burst expands rapidly.
			if (perc > 0.4f) {
				transform.localScale = Vector3.one
					* Mathf.Lerp(transform.localScale.x, startScale
					* 2.2f, dt * 3);
			// Second 20%. Color density decreases.
			} else if (perc > 0.2f) {
				transform.localScale = Vector3.one
					* Mathf.Lerp(transform.localScale.x, startScale
					* 0.6f, dt * 5);
			// Last 20%. Smoke decreases.
			} else {
				transform.localScale = Vector3.one
					* Mathf.Lerp(transform.localScale.x, startScale
					* 0.02f, dt * 9);
			}

			// Fire to Smoke color transition.
			// 5% Color burst of fire, 2 ticks of life.
			if (perc > 0.95f) {
				// insperc maps each color band onto 0 to 1; for example, perc 0.975 gives 0.5.
				float insperc = (perc - 0.95f) * 20;
				renderer.material.SetColor("_Color",
					Color.Lerp(fireCoolColor, fireHotColor, insperc));
			} else if (perc > 0.75f) {
				float insperc = (perc - 0.75f) * 5;
				renderer.material.SetColor("_Color",
					Color.Lerp(SmokeHotColor, fireCoolColor, insperc));
			} else if (perc > 0) {
				// 0.75 times 1.3333 is about 1, so the last band spans 0 to 1.
				float insperc = perc * 1.3333f;
				renderer.material.SetColor("_Color",
					Color.Lerp(SmokeCoolColor, SmokeHotColor, insperc));
			}
		} else {
			Destroy(gameObject);
		}
	}
}
