// Stand-in for Unity's Standard Assets scripts (global namespace): MouseLook, CharacterMotor,
// ThirdPersonController (the state the animation scripts read) and ImageEffects.
using UnityEngine;

/// <summary>Turns its transform by the mouse: yaw by Mouse X, pitch by Mouse Y within limits.</summary>
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	float pitch;

	void Update()
	{
		Vector3 angles = transform.localEulerAngles;
		if (axes != RotationAxes.MouseY)
		{
			angles.y += Input.GetAxis("Mouse X") * sensitivityX;
		}
		if (axes != RotationAxes.MouseX)
		{
			pitch = Mathf.Clamp(pitch + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			angles.x = -pitch;
		}
		transform.localEulerAngles = angles;
	}
}

/// <summary>Not simulated: the level's test object only holds a reference to it.</summary>
public class CharacterMotor : MonoBehaviour
{
}

/// <summary>The character state that StinqAnimation and ThirdPersonSimpleAnimation read; the speed is
/// measured from the object's movement.</summary>
public class ThirdPersonController : MonoBehaviour
{
	public float walkSpeed = 2f;
	public bool isGotHit;
	public bool isPunching;
	public bool jumping;
	public bool capeFlying;
	public bool grounded = true;
	Vector3 lastPosition;
	float speed, verticalSpeed;

	void Start()
	{
		lastPosition = transform.position;
	}

	void Update()
	{
		if (Time.deltaTime > 0f)
		{
			Vector3 moved = (transform.position - lastPosition) / Time.deltaTime;
			verticalSpeed = moved.y;
			moved.y = 0f;
			speed = moved.magnitude;
		}
		lastPosition = transform.position;
	}

	public float GetSpeed() { return speed; }
	public bool IsJumping() { return jumping; }
	public bool IsCapeFlying() { return capeFlying; }
	public bool HasJumpReachedApex() { return jumping && verticalSpeed <= 0f; }
	public bool IsGroundedWithTimeout() { return grounded; }
}

public static class ImageEffects
{
	public static void BlitWithMaterial(Material material, RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}
}
