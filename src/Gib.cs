using UnityEngine;

/// <summary>
/// Visual chunk that flies, bounces and sinks into the ground, optionally bleeding or burning. Each
/// instance counts itself in gibCount and must decrement it on every Destroy path.
/// </summary>
public class Gib : MonoBehaviour {
	/// <summary>
	/// Live gib count, raised in Awake and lowered before each Destroy below; above 60 sleeping
	/// gibs are removed at once instead of sinking.
	/// </summary>
	public static int gibCount = 0;

	/// <summary>
	/// The velocity.
	/// </summary>
	protected Vector3 velocity;
	/// <summary>
	/// The position.
	/// </summary>
	protected Vector3 position;
	/// <summary>
	/// The euler angles.
	/// </summary>
	protected Vector3 eulerAngles;
	/// <summary>
	/// The euler velocity.
	/// </summary>
	protected Vector3 eulerVelocity;

	/// <summary>
	/// The ground height.
	/// </summary>
	protected float groundHeight;
	/// <summary>
	/// The sinking.
	/// </summary>
	protected bool sinking;
	/// <summary>
	/// The sink counter.
	/// </summary>
	protected float sinkCounter;
	/// <summary>
	/// The reslice counter.
	/// </summary>
	protected float resliceCounter;

	/// <summary>
	/// The box collider.
	/// </summary>
	protected BoxCollider boxCollider;

	/// <summary>
	/// The fire time active.
	/// </summary>
	protected float fireTime;
	/// <summary>
	/// The fire counter.
	/// </summary>
	protected float fireCounter;

	/// <summary>
	/// The type of the effect.
	/// </summary>
	public EffectType effectType = EffectType.Explosion;

	/// <summary>
	/// The bleeding.
	/// </summary>
	protected bool bleeding;
	/// <summary>
	/// The bleed time.
	/// </summary>
	protected float bleedTime = 1.2f;
	/// <summary>
	/// The bleed counter.
	/// </summary>
	protected float bleedCounter;

	/// <summary>
	/// The radius.
	/// </summary>
	protected float radius = 0.3f;

	/// <summary>
	/// My children gibs. The ones previously destroyed.
	/// </summary>
	public Gib[] children;
	/// <summary>
	/// The parent.
	/// </summary>
	public Gib parent;


	/// <summary>
	/// The effects controller.
	/// </summary>
	protected EffectsController effectsController;

	/// <summary>
	/// The made blood marks.
	/// </summary>
	protected bool madeBloodMarks = false;

	/// <summary>
	/// The mesh collider.
	/// </summary>
	protected MeshCollider meshCollider;

	/// <summary>
	/// If I've been given velocity.
	/// </summary>
	protected bool addedVelocity;
	/// <summary>
	/// If I've been given spin.
	/// </summary>
	protected bool addedSpin;

	/// <summary>
	/// If I've been gibbed (reserved for use with weapons).
	/// </summary>
	protected bool gibbed;

	/// <summary>
	/// Gets the collider.
	/// </summary>
	/// <returns>
	/// The collider.
	/// </returns>
	public Collider GetCollider() {
		return collider;
	}

	/// <summary>
	/// Adds the velocity.
	/// </summary>
	/// <param name='v'>
	/// The velocity to add.
	/// </param>
	public void AddVelocity(Vector3 v) {
		// Only the first call adds velocity, so a child reached through several parents is pushed
		// once.
		if (!addedVelocity) {
			addedVelocity = true;
			velocity += v;
			rigidbody.velocity = velocity;
			
			// Children are propagated to unless they reference this gib, which would otherwise be
			// skipped only by the addedVelocity guard.
			for (int i = 0; i < (children.Length); i++) {
				if (children[i] != this) {
					children[i].AddVelocity(v);
				}
			}

			// Only blood gibs thrown upward faster than 8 may bleed, and then half the time.
			if ((effectType == EffectType.Blood) && (velocity.y > 8) && (Random.value > 0.5f)) {
				bleeding = true;
			}
		}
	}

	/// <summary>
	/// Gives me some spin.
	/// </summary>
	/// <param name='spin'>
	/// The amouint of spin.
	/// </param>
	public void AddSpin(Vector3 spin) {
		// Only the first spin is taken, for the same reason as AddVelocity.
		if (!addedSpin) {
			addedSpin = true;
			eulerVelocity += spin;
			rigidbody.angularVelocity = eulerVelocity;
			
			for (int i = 0; i < (children.Length); i++) {
				if (children[i] != this) {
					children[i].AddSpin(spin);
				}
			}
		}
	}

	protected void Awake() {
		gibCount ++;
		boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
	}

	protected void Start() {
		effectsController = EffectsController.GetInstance();
	}

	/// <summary>
	/// Restart this gib at its position with the specified effectType.
	/// </summary>
	/// <param name='effectType'>
	/// Effect type.
	/// </param>
	public void Restart(EffectType effectType) {
		Restart(transform.position, transform.rotation, effectType);
	}

	/// <summary>
	/// Restart this gib at the specified position with the specified
	/// rotation and effectType.
	/// </summary>
	/// <param name='p'>
	/// Position.
	/// </param>
	/// <param name='rotation'>
	/// Rotation.
	/// </param>
	/// <param name='effectType'>
	/// Effect type.
	/// </param>
	public void Restart(Vector3 p, Quaternion rotation, EffectType effectType) {
		// A gib flagged as gibbed ignores restarts, including those passed down from a parent.
		if (!gibbed) {
			this.effectType = effectType;
			// A Rigidbody is added on demand so that the rigidbody calls below and in Update have
			// a target.
			if (gameObject.rigidbody == null) {
				gameObject.AddComponent(typeof(Rigidbody));
			}
			rigidbody.drag = 0.01f;
			sinking = false;
			sinkCounter = 0;
			gameObject.active = true;
			position = p;
			transform.position = p;
			transform.rotation = rotation;
			eulerAngles = transform.eulerAngles;
			madeBloodMarks = false;
			if ((effectType == EffectType.Explosion)
			    || (effectType == EffectType.Fire)) {
				// Explosion and fire gibs burn between 1.3 and 2.3 seconds.
				fireTime = 1.3f + Random.value;
			} else {
				fireTime = 0;
			}
			for (int i = 0; i < (children.Length); i ++) {
				children[i].Restart(effectType);
			}
			// Detaching happens after the children restart so that they still receive this gib's
			// effect type first.
			transform.parent = null;
		}
	}

	protected void Update() {
		// Frame time is capped at about 1/15 s so a hitch cannot tunnel a kinematic gib through
		// the ground.
		float dt = Mathf.Clamp(Time.deltaTime, 0, 0.0667f);
		if (rigidbody != null) {
			if (rigidbody.isKinematic) {
				if (!sinking) {
					// The manual flight runs only while moving up or above rest height; otherwise
					// the gib starts sinking.
					if ((velocity.y > 0) || (position.y > groundHeight + radius)) {
						position += velocity * dt;
						if (position.y < groundHeight + radius) {
							position.y = groundHeight + radius;
							// Bounce: vertical speed reverses at 80%, then the whole velocity
							// keeps 60%. For example, -5 becomes 4, then 2.4.
							velocity.y *= -0.8f;
							velocity *= 0.6f;
							// After the reversal velocity.y is positive, so this stops bouncing
							// once it is small.
							if (velocity.y < 0.1f) {
								velocity.y = 0;
								eulerVelocity = Vector3.zero;
								sinking = true;
							}
						} else {
							// Air drag of roughly dt per frame, plus a weak gravity of 0.7 per
							// second squared.
							velocity *= (1 - dt);
							velocity.y -= 0.7f * dt;
						}
					} else {
						sinking = true;
					}
					eulerAngles += eulerVelocity * dt;
					transform.eulerAngles = eulerAngles;
				} else {
					// The sink speed grows with sinkCounter itself, so sinking accelerates.
					sinkCounter += (dt * 2 + sinkCounter * 0.7f * dt);
					position.y = groundHeight + radius +
						Mathf.Clamp(-(sinkCounter) * 0.5f + 1f, -2, 0) * 5;
					if (sinkCounter > 4.5f) {
						gibCount --;
						Destroy(gameObject);
					}
				}
				transform.position = position;
			} else {
				if (rigidbody.IsSleeping()) {
					if (gibCount > 60) {
						gibCount --;
						Destroy(gameObject);
					} else {
						// A sleeping gib waits one second before it switches to kinematic sinking.
						if (sinkCounter < 1) {
							sinkCounter += dt;
							if (sinkCounter >= 1) {
								rigidbody.isKinematic = true;
								gameObject.layer = LayerMask.NameToLayer("Gibs");
								groundHeight = transform.position.y;
								position = transform.position;
								// Zeroing y while groundHeight keeps the real height makes the
								// sinking branch rebuild y from groundHeight.
								position.y = 0;
								sinking = true;
								radius = 0;
							}
						} else {
							sinkCounter += dt;
							if (sinkCounter > 3.5f) {
								gibCount --;
								Destroy(gameObject);
							}
						}
					}
				} else {
					if (bleeding) {
						bleedTime -= Time.deltaTime;
						if (bleedTime > 0) {
							bleedCounter += Time.deltaTime;
							// About 30 blood particles per second for the 1.2 second bleed, each
							// smaller and shorter-lived as bleedTime runs out.
							if (bleedCounter >= 0.0334f) {
								bleedCounter -= 0.0334f;
								float stayLife = Mathf.Clamp(
									bleedTime * 1.5f, 0, 1);
								effectsController.MakeBloodParticle(
									transform.position,
									Vector3.up * 0.4f +
										Random.onUnitSphere * 2.4f,
									0.35f * stayLife, 0.1f + 1f * stayLife,
									Color.white);
							}
						} else {
							bleeding = false;
						}
					}
					// Removes gibs that fell out of the world.
					if (transform.position.y < - 40) {
						gibCount --;
						Destroy(gameObject);
					}
				}
			}
		}

		if (fireTime > 0) {
			fireTime -= dt;
			fireCounter += dt;
			if (fireCounter >= 0.1f) {
				// Resets to a small negative value so the next 0.1 s tick is randomly late.
				fireCounter = - Random.value * 0.06f;
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		foreach (ContactPoint contact in collision.contacts) {
			if (effectType == EffectType.Blood) {
				effectsController.MakeBloodSplat(contact.point +
					contact.normal * 0.03f, 0.4f + Random.value * 0.2f, 3.8f,
					contact.normal);
				// Splats are made at every contact, but the particle burst only on the first blood
				// collision.
				if (!madeBloodMarks) {
					effectsController.MakeBloodParticles(contact.point, 0.05f,
						Vector3.up * 1.2f, 1.0f, 3, Color.white);
				}
				madeBloodMarks = true;
			}
		}
	}
}
