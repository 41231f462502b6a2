/*
 * Plays legacy Animation clips from the state of a ThirdPersonController found at Start. A hit
 * wins over a punch, which wins over movement, and a jump overrides whatever was chosen. Moving
 * faster than 0.1 plays the jump clip, otherwise idle.
 */
using UnityEngine;

public class StinqAnimation : MonoBehaviour {
	
	public ThirdPersonController controller ;
	public Transform torso;
	public string animationName ;
	public float runSpeedScale = 1.0f;
	public float walkSpeedScale = 1.0f;
	
	/// <summary>
	/// Loop wrap mode is set for the component as a whole, and idle starts before Start looks up
	/// the controller.
	/// </summary>
	void Awake () {
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
		animation.Play("idle");
		animationName = "idle";
	}
	
	void Start () {
		
		controller = GetComponent<ThirdPersonController>();
	}
	
	void Update () {
		if ( controller == null ) 	{
			// We don't have a controller attached. Attempt to at least play back the 'idle' animation.
			animation["jump"].normalizedSpeed = 1.0f;
			
			// With no controller, the last chosen clip is faded to again each frame.
			animation.CrossFade(animationName);
			animation.Blend("idle", 0.0f);
					
		} else {
			float moveSpeed = controller.GetSpeed();
			if(controller.isGotHit)
			{
				ApplyDamage ();
			}
			else if (controller.isPunching)
			{
				DidPunch();
				
			}
			else if ( moveSpeed > 0.1f ) {
				animation.CrossFade("jump");
				animation.Blend("idle", 0.0f);
				animationName = "jump";
			} else {
				animation.CrossFade("idle");
				animationName = "idle";
			}
			animation["run"].normalizedSpeed = runSpeedScale;
			if (controller.IsJumping ()) {
				animation.CrossFade("jump",0.2f);
				animationName = "jump";
			}
		}
	}
	
	public void DidLand () {
		animation.Play("idle");
		animationName = "idle";
	}
	
	public void DidPunch () {
		animation.CrossFade("punch");
		animation.Blend("jumpland", 0.0f);
		animationName = "punch";
	}
	
	public void ApplyDamage () {
		animation.CrossFade("gothit",0.1f);
		animationName = "gothit";
	}
}
