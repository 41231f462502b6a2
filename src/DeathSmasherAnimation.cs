/*
 * At startup, plays the attached Animation's "run" clip on loop and stores that clip name in
 * animationName.
 */
using UnityEngine;

public class DeathSmasherAnimation : MonoBehaviour {

	public Transform torso;
	
	private Vector3 lastPosition;
	
	public string animationName;
	
	public float runSpeedScale = 1.0f;
	public float walkSpeedScale = 1.0f;
	

	// Use this for initialization
	void Start () {
		// Setting wrapMode before Play makes the run clip repeat instead of stopping after one
		// pass.
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
		animation.Play ("run");
        animationName = "run";
        print("DeathSmasherAnimation Awake " + animation);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void DidPunch(){
	}
	
	public void ApplyDamage(){
	}
}
