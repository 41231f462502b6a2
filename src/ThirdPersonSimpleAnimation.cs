/*
 * Chooses legacy Animation clips each frame from a ThirdPersonController found at Start, with hit,
 * then punch, then movement priority, and walk and run split at the controller's walkSpeed.
 */
using UnityEngine;

public class ThirdPersonSimpleAnimation : MonoBehaviour {
	
	public ThirdPersonController controller ;
	public Transform torso;
	public string animationName ;
	public float runSpeedScale = 1.0f;
	public float walkSpeedScale = 1.0f;
	
	void Awake () {
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
		animation.Play("idle");
		animationName = "idle";
		print ("Awake");
	}
	
	void Start () {
		
		controller = GetComponent<ThirdPersonController>();
	}
	
	void Update () {
		if ( controller == null ) 	{
			// We don't have a controller attached. Attempt to at least play back the 'idle' animation.
			animation["run"].normalizedSpeed = 1.0f;
			animation["walk"].normalizedSpeed = 1.0f;
			
			animation.CrossFade(animationName);
			animation.Blend("jumpland", 0.0f);
					
		} else {
			var moveSpeed = controller.GetSpeed();
			if(controller.isGotHit)
			{
				ApplyDamage ();
			}
			else if (controller.isPunching)
			{
				DidPunch();
				
			}
			else if ( moveSpeed > controller.walkSpeed ) {
				animation.CrossFade("run");			
				animation.Blend("jumpland", 0.0f);
				animationName = "run";
			} else if ( moveSpeed > 0.1f ) {				
				animation.CrossFade("walk");
				animation.Blend("jumpland", 0.0f);
				animationName = "walk";
			} else {
				animation.CrossFade("idle");
				animationName = "idle";
			}
			animation["run"].normalizedSpeed = runSpeedScale;
			animation["walk"].normalizedSpeed = walkSpeedScale;
			
			// Airborne clips are picked after the ground clip and override it, checked in order:
			// cape flying, past the apex, then rising.
			if (controller.IsJumping ()) {
				if (controller.IsCapeFlying()){
					animation.CrossFade("jetpackjump",0.2f);
					animationName = "jetpackjump";
				}else if (controller.HasJumpReachedApex()) {
					animation.CrossFade("jumpfall",0.2f);
					animationName = "jumpfall";
				}else{
					animation.CrossFade("jump",0.2f);
					animationName = "jump";
				}
			} else {
				// Not jumping and not grounded within the controller's timeout plays ledgefall;
				// once grounded, its weight fades to zero over 0.2 s.
				if(!controller.IsGroundedWithTimeout()){
					animation.CrossFade("ledgefall", 0.2f);
					animationName = "ledgefall";
				}else{
					animation.Blend ("ledgefall", 0.0f, 0.2f);
				}
			}
		}
	}
	
	/// <summary>
	/// DidLand and DidWallJump cut straight to their clip with Play, while the other triggers fade
	/// in.
	/// </summary>
	public void DidLand () {
		animation.Play("jumpland");
		animationName = "jumpland";
	}
	
	public void DidPunch () {
		animation.CrossFade("punch");
		animation.Blend("jumpland", 0.0f);
		animationName = "punch";
	}
	
	public void DidButtStomp () {
		animation.CrossFade("buttstomp",0.1f);
		animationName = "buttstomp";		
	}
	
	public void ApplyDamage () {
		animation.CrossFade("gothit",0.1f);
		animationName = "gothit";
	}
	
	public void DidWallJump () {
		animation.Play("walljump");
		animationName = "walljump";
	}
}
