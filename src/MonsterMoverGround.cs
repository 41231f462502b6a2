/*
 * Moves a ground creature each frame without a rigidbody: Update first turns it toward its recent
 * movement and the ground normal, then moves it by its velocity. RunMovement samples the terrain
 * with five downward rays, then applies either damping and steering toward the SetTarget point
 * while grounded, or gravity while airborne. It then trims the frame's step against walls and the
 * ground before adding it to the position. GetGroundHeight writes aveNormal and groundHeight,
 * which ClampToGround reads later that frame and RunRotation reads on the next frame. KnockBack
 * adds to the same velocity and can make the creature airborne.
 */
using UnityEngine;

public class MonsterMoverGround : MonoBehaviour
{
	/// <summary>
	/// Only a quarter of it is used, as the sideways offset of the four outer ground rays.
	/// </summary>
	public float radius = 1f;	
	/// <summary>
	/// Half of it is taken off the pivot's y to get the feet height in ClampToGround.
	/// </summary>
	public float height = 1f;
	/// <summary>
	/// Distance the wall rays keep between the creature and terrain; a nearer hit pushes the step
	/// back out.
	/// </summary>
	public float radiusAvoid = 4f;

	public float speed = 10f;
	public float gravity = -70f;
	public Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Length of the whole velocity, set each moved frame; GetVelocity returns it and ClampToGround
	/// uses it for the ground snap tolerance.
	/// </summary>
	protected float velocityMagnitude;
	protected bool touchingGround = true;
	protected Vector3 actualVelocity = Vector3.zero;
	protected Vector3 lastPosition = Vector3.zero;

	public bool rotateWithGround = true;
	/// <summary>
	/// Frame time, overwritten at the start of each Update and also read directly by ClampToGround.
	/// </summary>
	protected float t = 0.033f;
	protected Vector3 velocityLookVector = Vector3.zero;
	protected Vector3 normalLookVector;
	/// <summary>
	/// Ground rays start this far above the pivot so ground slightly above it is still found; wall
	/// rays start this far behind along their direction.
	/// </summary>
	protected float errorMargin = 2f;
	/// <summary>
	/// Reset to -30 each frame; if no ground ray hits, the creature falls until its feet reach this
	/// floor.
	/// </summary>
	protected float groundHeight = -30f;
	protected RaycastHit raycastHit;
	protected Vector3 vector3ForwardRight = Vector3.zero;
	protected Vector3 vector3ForwardLeft = Vector3.zero;
	protected Vector3 vector3BackRight = Vector3.zero;
	protected Vector3 vector3BackLeft = Vector3.zero;
	protected Vector3 targetPos = Vector3.zero;
	protected Vector3 targetDiff = Vector3.zero;
	protected Vector3 flatDiff = Vector3.zero;
	protected Vector3 normalFlatDiff = Vector3.zero;
	
	protected Vector3 aveNormal;
	protected int normalFoundCount;
	protected float targetPosDist;
	protected float targetPosFlatDist;
	/// <summary>
	/// Accumulates frame time so the target direction is refreshed only every 0.07 s.
	/// </summary>
	protected float thinkTime;
	public float attackRange = 3;
	
	
	public float GetVelocity()
	{
		return velocityMagnitude;
	}
	/// <summary>
	/// An upward knockback clears touchingGround, so following frames apply gravity instead of
	/// damping and steering; a flat knockback is damped on the ground.
	/// </summary>
	public void KnockBack(Vector3 knockBack)
	{
		velocity += knockBack;
		if(knockBack.y > 0)
			touchingGround = false;
	}
	// Use this for initialization
	void Start () {
		targetPos = transform.position;
		lastPosition = transform.position;
		
		
		vector3ForwardRight = (Vector3.forward+Vector3.right).normalized;
		vector3ForwardLeft = (Vector3.forward+Vector3.left).normalized;
		vector3BackRight = (Vector3.back+Vector3.right).normalized;
		vector3BackLeft = (Vector3.back+Vector3.left).normalized;
	}
	
	// Update is called once per frame
	void Update () {
		t = Time.deltaTime;

		RunRotation(t);
		RunMovement(t);
	}


	/// <summary>
	/// Eases the facing toward last frame's movement and the tilt toward the averaged ground
	/// normal, faster when moving faster. Thresholds are per-second speeds scaled by t: at t =
	/// 0.02, moving over 0.04 units uses rate 7 (lerp fraction 0.14), over 0.01 uses rate 1, and
	/// slower movement only eases the tilt at rate 2 and keeps the facing.
	/// </summary>
	protected void RunRotation(float t)
	{
		if(rotateWithGround)
		{
			Vector3 frameMovement = transform.position - lastPosition;
			float frameMovementMag = frameMovement.magnitude;
			
			if(frameMovementMag > .5f*t)
			{
				if(frameMovementMag > 2*t)
				{
					normalLookVector = Vector3.Lerp (normalLookVector, aveNormal, t*7f);
				
					velocityLookVector = Vector3.Lerp(velocityLookVector, frameMovement, t*7f);
				}
				else
				{
					normalLookVector = Vector3.Lerp (normalLookVector, aveNormal, t*1f);
				
					velocityLookVector = Vector3.Lerp(velocityLookVector, frameMovement, t*1f);
				}
				
				transform.LookAt(transform.position+velocityLookVector, normalLookVector);
			}
			else
			{
				normalLookVector = Vector3.Lerp (normalLookVector, aveNormal, t*2f);
				
				
				transform.LookAt(transform.position+velocityLookVector, normalLookVector);
			}
			
		}
		
		// Set before RunMovement, so next frame's frameMovement measures this frame's movement.
		lastPosition = transform.position;
	}
	protected void RunMovement(float t)
	{
		// With a time scale of zero, deltaTime is zero and the creature neither moves nor
		// resamples the ground.
		if (t > 0)
		{
			GetGroundHeight();
			
			if(touchingGround)
			{
				// Damping per frame: at t = 0.02 the velocity keeps 94 percent.
				velocity *= (1f-t*3);
				
				AddVelocityFromTarget(t);
			}
			else
			{
				velocity.y += gravity*t;
			}
			
			velocityMagnitude = velocity.magnitude;
			
			// The clamps below edit this step, not velocity, except that a wall hit zeroes the
			// blocked axis of velocity.
			Vector3 velocityT = velocity*t;
			
			// A wall hit replaces the whole step, including its y, with a flat push, so
			// ClampToGround works on the pushed step.
			ClampToWalls(ref velocityT);
			ClampToGround(ref velocityT);
			
			transform.position += velocityT;
		}
	}
	/// <summary>
	/// Casts five downward rays on the terrain layer, at the pivot and a quarter radius along plus
	/// and minus x and z, each reaching 8000 units, and keeps the highest hit as groundHeight.
	/// </summary>
	protected void GetGroundHeight()
	{
		// Starts at up and adds each hit normal, then divides by the hit count only. Flat ground
		// with five hits gives (0,6,0)/5 = (0,1.2,0). The length is not 1; LookAt only uses the
		// direction. With no hit it stays up.
		aveNormal = Vector3.up;
		normalFoundCount = 0;
		
		groundHeight = -30;
		
		if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y+errorMargin, transform.position.z), Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
				groundHeight = raycastHit.point.y;
				
			aveNormal += raycastHit.normal;
			normalFoundCount++;
		}
		if(Physics.Raycast(new Vector3(transform.position.x + radius/4f, transform.position.y+errorMargin, transform.position.z), Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
				groundHeight = raycastHit.point.y;
			
			aveNormal += raycastHit.normal;
			normalFoundCount++;
		}
		if(Physics.Raycast(new Vector3(transform.position.x - radius/4f, transform.position.y+errorMargin, transform.position.z), Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
				groundHeight = raycastHit.point.y;
			
			aveNormal += raycastHit.normal;
			normalFoundCount++;
		}
		if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y+errorMargin, transform.position.z + radius/4f), Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
				groundHeight = raycastHit.point.y;
			
			aveNormal += raycastHit.normal;
			normalFoundCount++;
		}
		if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y+errorMargin, transform.position.z - radius/4f), Vector3.down, out raycastHit, 8000, MapController.TerrainLayer))
		{
			if(raycastHit.point.y > groundHeight)
				groundHeight = raycastHit.point.y;
			
			aveNormal += raycastHit.normal;
			normalFoundCount++;
		}
		if(normalFoundCount > 0)
			aveNormal /= normalFoundCount;
	}
	/// <summary>
	/// Casts from 3 units above the pivot, moved by the planned step and pulled back errorMargin
	/// against the direction, so terrain right at the step's end is still hit. A hit nearer than
	/// radiusAvoid replaces the step with a push straight back: radiusAvoid 4 and a hit at 3 give a
	/// step of -1 along the direction, and true is returned.
	/// </summary>
	protected bool ClampDirectionToWall(Vector3 direction, ref Vector3 velocityT)
	{
		if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y+3, transform.position.z) + velocityT - errorMargin*direction, direction, out raycastHit, radiusAvoid + errorMargin*4f, MapController.TerrainLayer))
		{
			float distFromRadius = raycastHit.distance-radiusAvoid;
			if(distFromRadius < 0)
			{
				velocityT = distFromRadius*direction;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Tests the z axis by the step's sign, then the matching diagonal, then the x axis; each test
	/// sees the step as left by the previous one. A diagonal hit stops only x velocity. A step with
	/// zero x and z casts no rays.
	/// </summary>
	protected void ClampToWalls(ref Vector3 velocityT)
	{
		if(velocityT.z > 0)//Going forward
		{
			if(ClampDirectionToWall(Vector3.forward, ref velocityT))
				velocity.z = 0;
			
			if(velocityT.x > 0)//Going RIGHT
			{
				if(ClampDirectionToWall(vector3ForwardRight, ref velocityT))
					velocity.x = 0;
			}
			else if(velocityT.x < 0)//Going LEFT
			{
				if(ClampDirectionToWall(vector3ForwardLeft, ref velocityT))
					velocity.x = 0;
			}
		}
		else if(velocityT.z < 0)//Going back
		{
			if(ClampDirectionToWall(Vector3.back, ref velocityT))
				velocity.z = 0;
			
			if(velocityT.x > 0)//Going RIGHT
			{
				if(ClampDirectionToWall(vector3BackRight, ref velocityT))
					velocity.x = 0;
			}
			else if(velocityT.x < 0)//Going LEFT
			{
				if(ClampDirectionToWall(vector3BackLeft, ref velocityT))
					velocity.x = 0;
			}
		}
		if(velocityT.x > 0)//Going RIGHT
		{
			if(ClampDirectionToWall(Vector3.right, ref velocityT))
				velocity.x = 0;
		}
		else if(velocityT.x < 0)//Going LEFT
		{
			if(ClampDirectionToWall(Vector3.left, ref velocityT))
				velocity.x = 0;
		}
	}
	protected void Land()
	{
		touchingGround = true;
	}
	/// <summary>
	/// If the step ends above the ground, it is falling by less than 70 units, and the feet are
	/// within half this frame's travel of the ground, the step snaps the feet down so the creature
	/// follows slopes. Speed 10 at t 0.02 gives a 0.1 unit tolerance. Otherwise it becomes
	/// airborne. A step ending below the ground is raised to it and vertical velocity cleared.
	/// Ending exactly at ground height changes nothing.
	/// </summary>
	protected void ClampToGround(ref Vector3 velocityT)
	{
		float feetHeight = transform.position.y - height/2;
	
		float heightAboveGround = feetHeight + velocityT.y - groundHeight;
		
		if(heightAboveGround > 0)
		{
			if(velocityT.y <= 0 && velocityT.y > -70f && (feetHeight - groundHeight < (velocityMagnitude*t)*.5f))
			{
				velocityT.y = groundHeight - feetHeight;
				
				if(!touchingGround)
					Land();
			}
			else
			{
				touchingGround = false;
			}
		}
		else if(heightAboveGround < 0)
		{
			velocityT.y = groundHeight - feetHeight;
			velocity.y = 0;
			
			if(!touchingGround)
				Land();
		}
	}
	public void SetTarget(Vector3 pos)
	{
		targetPos = pos;
	}
	/// <summary>
	/// Steers only horizontally. Direction and flat distance are refreshed every 0.07 s and reused
	/// in between; subtracting 0.07 keeps leftover time. Until the first refresh the distance is
	/// zero and no push is added.
	/// </summary>
	protected void AddVelocityFromTarget(float t)
	{
		targetDiff = targetPos - transform.position;
		
		flatDiff = targetDiff;
		flatDiff.y = 0;
		
		thinkTime += Time.deltaTime;
		if(thinkTime >= 0.07f)
		{
			thinkTime -= 0.07f;
			targetPosFlatDist = flatDiff.magnitude;
			normalFlatDiff = flatDiff/targetPosFlatDist;
		}


		// Beyond 3 units velocity gains speed times 3 per second toward the target: speed 10 at t
		// 0.02 adds 0.6. Closer, only damping acts.
		if(targetPosFlatDist > 3f)
		{
			velocity += normalFlatDiff*speed*t*3;			
		}
	}
	public Vector3 GetTarget()
	{
		return targetPos;
	}
}
