using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HeroAnimation : MonoBehaviour {
	
	public Animation heroAnimation;
	public Transform pelvis;
	public Transform torso;
	public Transform EyeCam; //First person camera
	
	//Good reference frame is incoming Blender reference frame (with z up, y back, and x right):
	//Y forward, Z up, X to the right.
	private Vector3 pelvisDirection = Vector3.zero;
	private Vector3 inferredVelocity = Vector3.zero;  //direction he's moving in
	
	/// <summary>
	/// Alive is the first value, so state starts as Alive.
	/// </summary>
	private enum State {Alive, Dying, Dead, Reviving}
	private State state; 
	
	private Vector3 lastPosition; //Position of the character in the last timestep. Used to compute inferredVelocity.
	
	// Use this for initialization
	void Start () {
		heroAnimation["aim"].AddMixingTransform( torso );
		heroAnimation["aim"].layer = 1;
		heroAnimation["fly_forward"].wrapMode = WrapMode.Loop;
		heroAnimation["fly_backward"].wrapMode = WrapMode.Loop;
		StartCoroutine(RunAlive());
	}
	
	// Called after Update
	void LateUpdate () {
		// Bones are posed only while alive, so the dying and revive clips play unaltered.
		if(state != State.Alive) return;
		
		pelvis.rotation = Quaternion.LookRotation( pelvisDirection );
		
		//REMINDER: a negative number results in rotation !UP!, not down as you might expect for the "head".
		//1. Set torso direction to be the orientation of the player's camera (EyeCam)
		float head_angle = EyeCam.localRotation.eulerAngles.x;
		// eulerAngles.x is in 0..360; this remaps to -180..180, e.g. 350 becomes -10.
		if(head_angle > 180.0f) head_angle = head_angle - 360.0f;
		else if(head_angle < -180.0f) head_angle = head_angle + 360.0f;
		
		//2. Correct for the torso rotation. Perhaps torso has rotation compared to the body, ie. look using eyes
		float head_angle_clamped = Mathf.Clamp(head_angle, -60.0f, 60.0f);
		torso.localRotation = Quaternion.AngleAxis( head_angle, Vector3.right + Vector3.forward);
		
		float neck_angle = 0.0f;
		
		if( head_angle_clamped < head_angle ) {
			neck_angle = head_angle + head_angle_clamped;
		} else if( head_angle_clamped > head_angle ) {
			neck_angle = head_angle_clamped-head_angle;
		}
	}
		
	public void Revive(){
		if(state == State.Dead){
			StartCoroutine(RunRevive());
		}
	}
	
	IEnumerator RunRevive(){
		state = State.Reviving;
		heroAnimation.Play("getting_up");
		// The 0.001 floor avoids dividing by zero; e.g. length 2 at speed 0.5 waits 4 seconds.
		heroAnimation["getting_up"].speed = Mathf.Max(heroAnimation["getting_up"].speed, 0.001f);
		float animLength = heroAnimation["getting_up"].length / heroAnimation["getting_up"].speed;
		yield return new WaitForSeconds(animLength);
		
		// Goes on to Alive only if nothing changed the state during the wait.
		if(state == State.Reviving){
			StartCoroutine(RunAlive());
		}
		yield return null;
	}
	
	public void Die(){
		if(state == State.Alive){
			StartCoroutine(RunDying());
		}
	}
	
	IEnumerator RunDying(){
		state = State.Dying;
		
		//wait untill we actually hit the ground.
		//(but put a timeout in case we don't since they could be in a crevice).
		float timer = 0.0f;
		// The loop ends on ground contact, or with a warning after 10 seconds.
		while(!IsOnGround()){
			timer += Time.deltaTime;
			if(timer > 10.0f){
				Debug.LogWarning("Something weid is a foot, hero still hasnt hit ground");
				break;
			}
			yield return null;	
		}
		
		heroAnimation.Play("dying");
		heroAnimation["dying"].speed = Mathf.Max(heroAnimation["dying"].speed, 0.001f);
		float animLength = heroAnimation["dying"].length / heroAnimation["dying"].speed;
		yield return new WaitForSeconds(animLength);
		
		if(state == State.Dying){
			state = State.Dead;
		}
		yield return null;
	}
	
	void FixedUpdate () 
	{
		// Displacement over one fixed step, not divided by time, so runSpeed depends on the fixed
		// timestep.
		inferredVelocity = ( transform.position - lastPosition );
		lastPosition = transform.position;
	}
	
	IEnumerator RunAlive(){
		state = State.Alive;
		while( state == State.Alive ){
			
			// E.g. 0.1 units per step gives a clip speed of 0.65.
			float runSpeed = inferredVelocity.magnitude * 6.5f; // affects animation moving speed
			
			if( IsOnGround() )
			{
				pelvisDirection = inferredVelocity;
				pelvisDirection.y = 0.0f;
				// Normalizing a zero vector leaves zero, which the else branch replaces with
				// transform.forward.
				pelvisDirection.Normalize();
				if( pelvisDirection != Vector3.zero )
				{
					float forwardDot = Vector3.Dot( pelvisDirection, transform.forward );
			            
					// When moving against facing, the pelvis is flipped to face forward and the
					// negative speed selects run_backward.
					if( forwardDot < -0.05 )
					{
				        pelvisDirection = - pelvisDirection;
				        runSpeed = - runSpeed;
					}
				}else{
					pelvisDirection = transform.forward;
				}
				
				heroAnimation["run_forward"].speed = Mathf.Abs(runSpeed);	//run forward/backward are identical, only
				heroAnimation["run_backward"].speed = Mathf.Abs(runSpeed);	//play one or the other with different speeds.
				
				// Below 0.3, movement is treated as standing still.
				if(Mathf.Abs(runSpeed) < 0.3f){
					heroAnimation.CrossFade("idle", 0.3f);
				} else if( runSpeed > 0.0f ){
					heroAnimation.CrossFade("run_forward", 0.1f); //0.1 because this is default in Unity.
				} else if( runSpeed < 0.0f ){
					heroAnimation.CrossFade("run_backward", 0.1f);
				}
				
			}
			else
			{
				pelvisDirection = transform.forward;
				if( runSpeed >= 0.0f ){
					heroAnimation.CrossFade("fly_forward" , 0.1f);
				}else{
					heroAnimation.CrossFade("fly_backward" , 0.1f);
				}
			}
			
			// "aim" is on layer 1 and mixes only the torso, so it plays over the run or fly clip
			// without replacing it.
			heroAnimation.CrossFade("aim", 0.0f); //instant transition to aim mode.
			
			yield return null;
		}
		yield return null;
	}
	
	
	
	private bool IsOnGround()
	{
		// The ray starts 1 unit above the pivot with length 1.1, so ground counts only within 0.1
		// below the pivot.
		Vector3   rayCenter = transform.position + Vector3.up;
		Vector3    direction = Vector3.down;
		float rayLength = 1.1f;
		if (Physics.Raycast( rayCenter, direction, rayLength, MapController.TerrainLayer )) {
			return true;
		}
		return false;
	}
}
