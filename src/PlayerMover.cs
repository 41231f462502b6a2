/*
 * Moves a character by hand rather than through rigidbody physics. Each frame Update reads keys
 * into held flags, integrates velocity, and moves the transform in two passes: vertical first,
 * then horizontal. A sphere cast against the terrain layer finds the ground height, and casts
 * against the boundaries layer trim the step so the body stops short of walls and roofs. Ground
 * contact switches between lerped walking and additive air control with gravity and a time- and
 * bar-limited jetpack. A jump pressed close to a landing adds a forward or sideways boost. Falling
 * below y = -20 respawns the body at a map spawn point.
 */
using UnityEngine;


public class PlayerMover : MonoBehaviour
{
	/// <summary>
	/// Horizontal clearance kept from walls: ClampDirectionToWall trims a step when a cast hit is
	/// closer than this.
	/// </summary>
	public float radius = 1f;
	/// <summary>
	/// Radius of the downward ground sphere cast; the wall and roof casts use a fixed 0.5 instead.
	/// </summary>
	public float castRadius = 0.5f;
	/// <summary>
	/// The ground cast starts this far above the transform origin, as does the upper wall cast;
	/// half of it is where the lower wall and roof casts start.
	/// </summary>
	public float height = 3f;

	/// <summary>
	/// On the ground, velocity is lerped toward this speed; in the air, each unopposed key adds
	/// speed * t * airAccel.
	/// </summary>
	public float speed = 12f;
	/// <summary>
	/// Lerp rate toward the desired ground velocity, applied as Time.deltaTime * accel; at 60 fps
	/// and 8, each frame closes about 13% of the gap.
	/// </summary>
	public float accel = 8f;
	/// <summary>
	/// Air control multiplier: with speed 12 and 1.2, holding forward adds 14.4 units/s of velocity
	/// per second.
	/// </summary>
	public float airAccel = 1.2f;
	
	/// <summary>
	/// World-space velocity in units per second; integrated each frame and also changed by wall
	/// hits, Jump and KnockBack.
	/// </summary>
	protected Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Set by ClampToGround and Land, cleared by Jump, KnockBack and ClampToGround when the body
	/// leaves the ground; it picks ground or air handling in RunMovement.
	/// </summary>
	protected bool touchingGround = true;
	
	public float jumpSpeed = 30f;
	/// <summary>
	/// With jump 30 and gravity -80, a plain jump rises for 30/80 = 0.375 s to about 30²/160 ≈ 5.6
	/// units.
	/// </summary>
	public float gravity = -80f;
	
	/// <summary>
	/// Keyboard bindings read by GetInput; mouse buttons are read through the Fire1 to Fire3 input
	/// buttons instead.
	/// </summary>
	protected static KeyCode keyCodeForward = KeyCode.W;
	protected static KeyCode keyCodeBack = KeyCode.S;
	protected static KeyCode keyCodeLeft = KeyCode.A;
	protected static KeyCode keyCodeRight = KeyCode.D;
	protected static KeyCode keyCodeJump = KeyCode.Space;
	protected static KeyCode keyCodeReload = KeyCode.R;
	protected static KeyCode keyCodeUse = KeyCode.E;
	protected static KeyCode keyCodeSpecial = KeyCode.Q;
	
	/// <summary>
	/// Frame time, overwritten with Time.deltaTime at the start of each Update; ClampToGround reads
	/// this field rather than a parameter.
	/// </summary>
	protected float t = 0.0334f;
	
	/// <summary>
	/// Replaced in Start by radius * 0.334, about 0.33 with the default radius.
	/// </summary>
	protected float errorMargin = 7f;
	
	/// <summary>
	/// Highest ground point found under the body this frame; -30 is the fallback when the ground
	/// cast hits nothing.
	/// </summary>
	protected float groundHeight = -30f;
	
	/// <summary>
	/// Previous frame's flags, copied at the top of GetInput; comparing them with the current flags
	/// finds press edges.
	/// </summary>
	protected bool wasForwardPressed;
	protected bool wasBackwardPressed;
	protected bool wasLeftPressed;
	protected bool wasRightPressed;
	
	protected bool wasJumpPressed;
	protected bool wasReloadPressed;
	protected bool wasUsePressed;
	protected bool wasSpecialPressed;
	
	protected bool wasFirePrimaryPressed;
	protected bool wasFireSecondaryPressed;
	protected bool wasFireTertiaryPressed;
	
	/// <summary>
	/// Held state of each input, set on its down event and cleared on its up event.
	/// </summary>
	protected bool forwardPressed;
	protected bool backwardPressed;
	protected bool leftPressed;
	protected bool rightPressed;
	
	protected bool jumpPressed;
	protected bool reloadPressed;
	protected bool usePressed;
	protected bool specialPressed;
	
	protected bool firePrimaryPressed;
	protected bool fireSecondaryPressed;
	protected bool fireTertiaryPressed;
	
	/// <summary>
	/// Set when jump is pressed in the air. While it is set, GetInput calls Jump every frame the
	/// input is held, so the jump fires on the first grounded frame. Jump also keeps the first
	/// press time instead of overwriting it.
	/// </summary>
	protected bool jumpHolding;
	
	protected bool jetpackOn;
	/// <summary>
	/// The jetpack runs while the jump input is held, for at most 3 s after jetpackTime, and only
	/// while SmashBar has value left.
	/// </summary>
	protected float jetpackTime;
	
	/// <summary>
	/// Speed stored after acceleration in RunMovement; ClampToGround's snap test and Jump's boost
	/// read it.
	/// </summary>
	protected float velocityMagnitude;
	
	/// <summary>
	/// Seconds left to show extraJumpText; Jump sets it to 0.8 on a timed jump and Update counts it
	/// down.
	/// </summary>
	protected float extraJumpWarningTime;
	public TextMesh extraJumpText;
	
	/// <summary>
	/// Jump compares these two times to rate how close a jump press was to the last landing.
	/// </summary>
	protected float jumpPressedTime;
	protected float landTime;
	
	public TextMesh speedText;
	
	public SoundHolder soundHolder;
	
	protected RaycastHit raycastHit;
	
	
	void Start()
	{
		errorMargin = radius * 0.334f;
	}
	
	public float GetCurrentSpeed()
	{
		return velocityMagnitude;
	}
	
	public Vector3 GetVelocity()
	{
		return velocity;
	}
	
	/// <summary>
	/// Speed ignoring the vertical part, for example (3, 10, 4) gives 5.
	/// </summary>
	public float GetHorizontalVelocity()
	{
		return new Vector3(velocity.x, 0, velocity.z).magnitude;
	}
	
	public bool IsTouchingGround()
	{
		return touchingGround;
	}
	
	void Update()
	{
		// Input is read first so RunMovement sees this frame's keys, and the speedometer runs
		// after movement so it shows the new velocity.
		t = Time.deltaTime;
		GetInput();
		RunMovement(t);
		RunSpeedometer();
		
		// F6 reloads the current level.
		if(Input.GetKeyDown(KeyCode.F6))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		
		if(Input.GetKeyDown(KeyCode.F1))
		{
			// F1 toggles 0.1 slow motion and shrinks the fixed step by the same factor, so physics
			// still runs 50 fixed steps per real second.
			if(Time.timeScale >= 1f)
			{
				Time.timeScale = 0.1f;
				Time.fixedDeltaTime = 1f/500f;
			}
			else
			{
				Time.timeScale = 1f;
				Time.fixedDeltaTime = 1f/50f;
			}
		}
		
		if(extraJumpText != null)
		{
			if(extraJumpWarningTime > 0)
			{
				extraJumpWarningTime -= Time.deltaTime;
				extraJumpText.gameObject.active = true;
			}
			else
			{
				extraJumpText.gameObject.active = false;
			}
		}
		
		// Below y = -20, the body moves to a random spawn point, turns to face 180 degrees and has
		// all velocity cleared.
		if(this.transform.position.y < -20f)
		{
			this.transform.position = MapController.GetRandomPlayerSpawnPosition();
			this.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			velocity = Vector3.zero;
		}
	}
	
	protected void RunSpeedometer()
	{
		// Only horizontal speed is shown, so falling or jumping doesn't change the readout.
		Vector3 horizontalSpeed = velocity;
		horizontalSpeed.y = 0f;
		
		if(speedText != null)
		{
			speedText.text = "SPEED = " + Mathf.Round(horizontalSpeed.magnitude);
		}
	}
	
	protected void RunMovement(float t)
	{
		// A zero time step, such as a paused frame, leaves velocity and position untouched.
		if(t > 0)
		{
			
			// The ground height is refreshed before the ground/air choice, but touchingGround
			// changes only later in ClampToGround, so the choice uses the previous frame's
			// contact.
			GetGroundHeight();
		
		if(touchingGround)
		{
			float velocityPreAccel = velocity.magnitude;
			
			if(forwardPressed || backwardPressed || leftPressed || rightPressed)
			{
				AddVelocityFromKeys(t, accel);
			}
			else
			{
				// With no keys held on the ground, the whole velocity, vertical part included,
				// shrinks by 8·t per frame: about 13% at 60 fps.
				velocity *= (1f - t * 8);
			}
		}
		else
		{
			AddVelocityFromKeys(t, airAccel);
			
			velocity.y += gravity * t;
			
			// The jetpack cancels 80% of gravity, leaving -16 units/s² with the defaults, and
			// drains SmashBar by 0.3 per second.
			if(jetpackOn && Time.time - jetpackTime < 3f && SmashBar.instance.Value > 0)
			{
				SmashBar.instance.Value -= Time.deltaTime * 0.3f;
				velocity.y -= gravity * t * 0.8f;
				
				if(!this.audio.isPlaying)
				{
					this.audio.Play();
					this.audio.volume = 0.33f;
				}
			}
			else
			{
				if(this.audio.isPlaying)
				{
					this.audio.Stop();
					this.audio.volume = 0f;
				}
			}
		}
		
		// On the ground the air branch doesn't run, so the jetpack sound is stopped here instead.
		if(touchingGround && this.audio.isPlaying)
		{
			this.audio.Stop();
			this.audio.volume = 0f;
		}
		
		// Speed is sampled after acceleration but before collision trims, and ClampToGround reads
		// it later this same frame.
		velocityMagnitude = velocity.magnitude;
			
		// The step is split in two. The vertical part is clamped and applied first, then the
		// horizontal part, so the wall casts start from the corrected height.
		Vector3 dVel = velocity * t;
		
		
		Vector3 altVelocity = velocity * t;
			
		dVel.y = 0f;
		altVelocity.x = altVelocity.z = 0f;
		
		ClampToGround(ref altVelocity);
		
		ClampToRoof(ref altVelocity);
			
		transform.position += altVelocity;
		
		ClampToWalls(ref dVel);
		transform.position += dVel;
		}
	}
	
	protected void GetGroundHeight()
	{
		// A hit below -30 is ignored, so groundHeight never drops under the fallback.
		groundHeight = -30f;
		if(Physics.SphereCast(transform.position + Vector3.up * height, castRadius, Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
			{
				groundHeight = raycastHit.point.y;
			}
		}
	}
	
	/// <summary>
	/// Casts two spheres along one axis, from half height and from full height, reaching the
	/// forward part of the step plus 2. If a hit is nearer than radius, the step is pulled back by
	/// wallDistance × forwardSpeed along the axis, and half of that per second is taken from
	/// velocity. For example, a 0.5 step with a hit at 0.8 gives -0.2 × 0.5 = -0.1, leaving 0.4,
	/// and at 60 fps velocity loses 3 units/s. The method returns whether either cast trimmed the
	/// step.
	/// </summary>
	protected bool ClampDirectionToWall(Vector3 direction, ref Vector3 velocityT)
	{
		float forwardSpeed = Vector3.Dot(velocityT, direction);
			
		bool hitWall = false;
		
		if(forwardSpeed > 0 &&
			Physics.SphereCast(transform.position + Vector3.up * height / 2, 0.5f,
			direction,
			out raycastHit, Vector3.Dot (velocityT, direction) + 2, MapController.PlayerBoundariesLayer))
		{
			float wallDistance = raycastHit.distance - radius;
			if(wallDistance < 0)
			{
				Vector3 changeInVelocity = wallDistance * direction * forwardSpeed;
				
				velocityT = velocityT + changeInVelocity;
				velocity += changeInVelocity / Time.deltaTime / 2;
				
				hitWall = true;
			}
		}
		if(hitWall)
		{
			// Re-read after the first trim, so the upper cast uses the shortened step and is
			// skipped once the step no longer moves forward.
			forwardSpeed = Vector3.Dot(velocityT, direction);
		}
		
		if(forwardSpeed > 0 &&
			Physics.SphereCast(transform.position + Vector3.up * height, 0.5f,
			direction,
			out raycastHit, Vector3.Dot (velocityT, direction) + 2, MapController.PlayerBoundariesLayer))
		{
			float wallDistance = raycastHit.distance - radius;
			if(wallDistance < 0)
			{
				Vector3 changeInVelocity = wallDistance * direction * forwardSpeed;
				velocityT = velocityT + changeInVelocity;
				velocity += changeInVelocity / Time.deltaTime / 2;
				hitWall = true;
			}
		}
		return hitWall;
	}
	
	/// <summary>
	/// Makes the same trim as the wall casts, but upward from half height with a fixed 1 unit
	/// clearance, and it changes only the step, not velocity.
	/// </summary>
	protected bool ClampToRoof(ref Vector3 velocityT)
	{
		float upSpeed = Vector3.Dot(velocityT, Vector3.up);
		Vector3 direction = Vector3.up;
		
		if(upSpeed > 0 &&
			Physics.SphereCast(transform.position + Vector3.up * height * 0.5f, 0.5f,
			direction,
			out raycastHit, Vector3.Dot (velocityT, direction) + 2, MapController.PlayerBoundariesLayer))
		{
			float wallDistance = raycastHit.distance - 1f;
			if(wallDistance < 0)
			{
				Vector3 changeInVelocity = wallDistance * direction * upSpeed;
				
				velocityT = velocityT + changeInVelocity;
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Tests at most one z direction and one x direction, chosen by the sign of the step. z is
	/// clamped first, so the x test sees the already trimmed step.
	/// </summary>
	protected void ClampToWalls(ref Vector3 velocityT)
	{
		if(velocityT.z > 0)
		{
			if(ClampDirectionToWall(Vector3.forward, ref velocityT))
			{
			}
		}
		else if(velocityT.z < 0)
		{
			if(ClampDirectionToWall(Vector3.back, ref velocityT))
			{
			}
		}
		
		if(velocityT.x > 0)
		{
			if(ClampDirectionToWall(Vector3.right, ref velocityT))
			{
			}
		}
		else if(velocityT.x < 0)
		{
			if(ClampDirectionToWall(Vector3.left, ref velocityT))
			{
			}
		}
		
		// An upward step stopped by a ceiling also loses all vertical velocity.
		if(velocityT.y > 0 && ClampDirectionToWall(Vector3.up, ref velocityT))
		{
			velocity.y = 0;
		}
	}
	
	protected void Land()
	{
		touchingGround = true;
		// The landing time feeds Jump's timing check.
		landTime = Time.time;
	}
	
	/// <summary>
	/// Keeps the body on the ground or lets it leave, and trims the vertical step so it never ends
	/// below groundHeight.
	/// </summary>
	protected void ClampToGround(ref Vector3 velocityT)
	{
		float currentHeight = transform.position.y;
		float heightPastGroundAfter = currentHeight + velocityT.y - groundHeight;
		
		if(heightPastGroundAfter > 0)
		{
			// A falling or level step, slower than 70 units per step, that starts within half a
			// frame's travel of the ground snaps down onto it. At speed 12 and 60 fps that range
			// is 0.1 units. Any upward step fails this test, so a jump leaves the ground.
			if(velocityT.y <= 0 && velocityT.y > -70f && currentHeight - groundHeight < velocityMagnitude * t * 0.5f)
			{
				velocityT.y = groundHeight - currentHeight;
				if(!touchingGround)
				{
					Land();
				}
			}
			else
			{
				touchingGround = false;
			}
		}
		else if(heightPastGroundAfter < 0)
		{
			// A step that would end below the ground is cut to end on it, and vertical speed is
			// zeroed.
			velocityT.y = groundHeight - currentHeight;
			velocity.y = 0;
			if(!touchingGround)
			{
				Land();
			}
		}
		
	}
	
	/// <summary>
	/// Jumps only when grounded; in the air, it records the press and sets jumpHolding so the held
	/// input retries each frame.
	/// </summary>
	protected void Jump()
	{
		if(touchingGround)
		{
			touchingGround = false;
			velocity.y = jumpSpeed;
			
			if(!jumpHolding)
			{
				jumpPressedTime = Time.time;
				jetpackTime = Time.time;
			}
			
			Sound.PlaySoundEffect(soundHolder.attackSounds, 0.3f, this.transform.position);
			
			// dtime is landing time minus press time. Within 0.11 s either way, leniency = 1 -
			// (dtime/0.11)², so 0.055 s gives 0.75 and a press exactly on landing gives 1.
			float dtime = landTime - jumpPressedTime;
			
			float leniency = Mathf.Abs(dtime / 0.11f);
			
			if(leniency < 1f)
			{
				leniency = 1f - (leniency * leniency);
				extraJumpWarningTime = 0.8f;
				
				if(forwardPressed && ! backwardPressed)
				{
					// The boost for each held direction is 0.4·leniency·(speed + 0.1v, plus 0.33v
					// below 500). At v = 12 with full leniency, forward adds 0.4·(12 + 1.2 + 3.96)
					// ≈ 6.86. Backward gets no boost.
					velocity += this.transform.TransformDirection(Vector3.forward) * (speed + (velocityMagnitude * 0.1f) + (velocityMagnitude < 500 ? velocityMagnitude * 0.33f : 0))* 0.4f * leniency;
				}
				if(rightPressed && !leftPressed)
				{
					velocity += this.transform.TransformDirection(Vector3.right) * (speed + (velocityMagnitude * 0.1f) + (velocityMagnitude < 500 ? velocityMagnitude * 0.33f : 0)) * 0.4f * leniency;
				}
				if(leftPressed && !rightPressed)
				{
					velocity += this.transform.TransformDirection(Vector3.left) * (speed + (velocityMagnitude * 0.1f) + (velocityMagnitude < 500 ? velocityMagnitude * 0.33f : 0)) * 0.4f * leniency;
				}
			}
			else
			{
				extraJumpWarningTime = 0f;
			}
		}
		else
		{
			if(!jumpHolding)
			{
				jumpPressedTime = Time.time;
			}
			jumpHolding = true;
		}
	}
	
	protected void AddVelocityFromKeys(float t, float accel)
	{
		// On the ground, the keys build a direction in the body's local frame, scaled to speed;
		// opposite keys cancel, and full cancelling gives a zero target that brakes the body.
		if(IsTouchingGround())
		{
			Vector3 velocityNoY = velocity;
			velocityNoY.y = 0;
			
			Vector3 desiredVelocity = Vector3.zero;
			if(leftPressed)
			{
				desiredVelocity += Vector3.left;
			}
			if(rightPressed)
			{
				desiredVelocity += Vector3.right;
			}
			if(forwardPressed)
			{
				desiredVelocity += Vector3.forward;
			}
			if(backwardPressed)
			{
				desiredVelocity += Vector3.back;
			}
			desiredVelocity = transform.TransformDirection(desiredVelocity).normalized * speed;
			
			if(desiredVelocity.y != 0)
			{
				print("desired velocity y != 0 - this means that the hero transform itself was rotated up/down. this shouldn't happen!");
			}
			
			// The current vertical speed is kept, so the lerp steers only horizontal motion.
			desiredVelocity.y = velocity.y;
			
			velocity = Vector3.Lerp(velocity, desiredVelocity, Time.deltaTime * accel);
		}
		else
		{
			// In the air, each axis adds speed·t·accel for one unopposed key, so a diagonal adds
			// to both axes.
			if(forwardPressed && !backwardPressed)
			{
				velocity += this.transform.TransformDirection(Vector3.forward) * speed * t * accel;
			}
			else if(backwardPressed && !forwardPressed)
			{
				velocity += this.transform.TransformDirection(Vector3.back) *  speed * t * accel;
			}
			if(rightPressed && !leftPressed)
			{
				velocity += this.transform.TransformDirection(Vector3.right) * speed * t * accel;
			}
			else if(leftPressed && !rightPressed)
			{
				velocity += this.transform.TransformDirection(Vector3.left) *  speed * t * accel;
			}
		}
	}
	
	protected void JumpPressed()
	{
		Jump();
	}
	
	protected void ReloadPressed()
	{
		
	}
	
	protected void UsePressed()
	{
		
	}
	
	protected void SpecialPressed()
	{
		
	}
	
	protected void FirePrimaryPressed()
	{
		
	}
	
	protected void FireSecondaryPressed()
	{
		
	}
	
	protected void FireTertiaryPressed()
	{
		
	}
	
	public void KnockBack(Vector3 velocity)
	{
		touchingGround = false;
		// The parameter shadows the field, so this raises only the push being added, not the
		// current velocity.
		velocity.y++;
		
		this.velocity += velocity;
	}
	
	protected void GetInput()
	{
		wasForwardPressed = forwardPressed;
		wasBackwardPressed = backwardPressed;
		wasLeftPressed = leftPressed;
		wasRightPressed = rightPressed;
		wasJumpPressed = jumpPressed;
		wasReloadPressed = reloadPressed;
		wasUsePressed = usePressed;
		wasSpecialPressed = specialPressed;
		wasFirePrimaryPressed = firePrimaryPressed;
		wasFireSecondaryPressed = fireSecondaryPressed;
		wasFireTertiaryPressed = fireTertiaryPressed;
		
		// With no health, movement, jump, jetpack, special and primary fire are released and no
		// press handlers run. The previous-frame flags were already copied above.
		if(HealthBar.instance.Value <= 0)
		{
			forwardPressed = false;
			backwardPressed = false;
			leftPressed = false;
			rightPressed = false;
			
			jumpPressed = false;
			jumpHolding = false;
			jetpackOn = false;
			
			specialPressed = false;
			
			firePrimaryPressed = false;
			
			return;
		}
		
		if(Input.GetKeyDown(keyCodeForward))
		{
			forwardPressed = true;
		}
		if(Input.GetKeyUp(keyCodeForward))
		{
			forwardPressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeBack))
		{
			backwardPressed = true;
		}
		if(Input.GetKeyUp(keyCodeBack))
		{
			backwardPressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeLeft))
		{
			leftPressed = true;
		}
		if(Input.GetKeyUp(keyCodeLeft))
		{
			leftPressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeRight))
		{
			rightPressed = true;
		}
		if(Input.GetKeyUp(keyCodeRight))
		{
			rightPressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeJump))
		{
			jumpPressed = true;
			jetpackOn = true;
		}
		if(Input.GetKeyUp(keyCodeJump))
		{
			jumpPressed = false;
			jumpHolding = false;
			jetpackOn = false;
		}
		
		if(Input.GetKeyDown(keyCodeReload))
		{
			reloadPressed = true;
		}
		if(Input.GetKeyUp(keyCodeReload))
		{
			reloadPressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeUse))
		{
			usePressed = true;
		}
		if(Input.GetKeyUp(keyCodeUse))
		{
			usePressed = false;
		}
		
		if(Input.GetKeyDown(keyCodeSpecial))
		{
			specialPressed = true;
		}
		if(Input.GetKeyUp(keyCodeSpecial))
		{
			specialPressed = false;
		}
		
		if(Input.GetButtonDown("Fire1"))
		{
			firePrimaryPressed = true;
		}
		if(Input.GetButtonUp("Fire1"))
		{
			firePrimaryPressed = false;
		}
		
		// Fire2 doubles as jump: it sets and clears the same jump and jetpack flags as the jump
		// key.
		if(Input.GetButtonDown("Fire2"))
		{
			fireSecondaryPressed = true;
			jumpPressed = true;
			jetpackOn = true;
		}
		if(Input.GetButtonUp("Fire2"))
		{
			fireSecondaryPressed = false;
			jumpPressed = false;
			jumpHolding = false;
			jetpackOn = false;
		}
		
		if(Input.GetButtonDown("Fire3"))
		{
			fireTertiaryPressed = true;
		}
		if(Input.GetButtonUp("Fire3"))
		{
			fireTertiaryPressed = false;
		}
		
		if(reloadPressed && !wasReloadPressed)
		{
			ReloadPressed();
		}
		if(usePressed && !wasUsePressed)
		{
			UsePressed();
		}
		
		if(jumpHolding && !jumpPressed && fireSecondaryPressed)
		{
		}
		
		// Jump is called on a fresh press, or every frame while jumpHolding, so a press in the air
		// keeps retrying until landing.
		if(jumpHolding || !wasFireSecondaryPressed)
		{
			if(fireSecondaryPressed)
			{
				JumpPressed();
			}
		}
		
		if(jumpHolding || !wasJumpPressed)
		{
			if(jumpPressed)
			{
				JumpPressed();
			}
		}
		
		if(specialPressed && !wasSpecialPressed)
		{
			SpecialPressed();
		}
		
		if(firePrimaryPressed && !wasFirePrimaryPressed)
		{
			FirePrimaryPressed();
		}
		if(fireSecondaryPressed && !wasFireSecondaryPressed)
		{
			FireSecondaryPressed();
		}
		if(fireTertiaryPressed && !wasFireTertiaryPressed)
		{
			FireTertiaryPressed();
		}
		
		FaceMousePoint();
	}
	
	protected void FaceMousePoint()
	{
	}
}
