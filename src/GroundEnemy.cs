/*
 * Steers an enemy along a path produced by the pathfinding Seeker. OnPathComplete stores the
 * finished path, and GetMovementVector turns it into a unit direction toward the next waypoint,
 * consuming waypoints as they are passed and dropping the path once the destination is reached.
 */
using UnityEngine;
using Pathfinding;
public class GroundEnemy : Enemy {

	protected Seeker seeker;
	protected Path currentPath;
	
	protected Vector3 target = Vector3.zero;
	protected Vector3 previousTarget = Vector3.zero;
	
	private float pathUpdateTimer = 0;
	
	bool gettingPath = false;

	protected override void Awake() {
		base.Awake();
		seeker = gameObject.GetComponent<Seeker>();
	}
	

	public void OnPathComplete(Path p){
		gettingPath = false;
		currentPath = p;
	}
	
	private Vector3 GetMovementVector (Vector3 position){
		if(currentPath != null){
		
			if(currentPath.vectorPath.Count == 0){
				print("Destination Reached");
				currentPath = null;
				return Vector3.zero;
			}else if(currentPath.vectorPath.Count == 1){
				
				Vector3 checkTarg = currentPath.vectorPath[0] - position;
				// A lone waypoint within the square root of 3, about 1.73 units, counts as
				// reached.
				if(checkTarg.sqrMagnitude < 3){
					Debug.DrawRay(currentPath.vectorPath[0], Random.onUnitSphere,Color.cyan);
					print("Destination Reached");
					currentPath = null;
					return Vector3.zero;
					
				}
				return checkTarg.normalized;
				
			}else{
				
				for(int n = 1; n < currentPath.vectorPath.Count; n++){
					
					Vector3 A = currentPath.vectorPath[n-1];
					Vector3 B = currentPath.vectorPath[n];
					
					float mag =(A - B).sqrMagnitude;
					float magA =(position - A).sqrMagnitude;
					float magB =(position - B).sqrMagnitude;

					// Uses the first segment A to B: with A at x 0, B at x 10 and the enemy at x
					// -2, B is farther away than the segment is long and A is nearer, so it steers
					// to A; at x 5 A is dropped and it steers to B.
					if(magB > mag && magA < magB){
						Debug.DrawRay(A, Random.onUnitSphere,Color.yellow);
						return (A - position).normalized;
					}else{
						Debug.DrawRay(B, Random.onUnitSphere,Color.red);
						print("B");
						currentPath.vectorPath.RemoveAt(n-1);
						return (B - position).normalized;
					}
					
				}
			}
			
		}
		print("zero");
		return Vector3.zero;
	}
}
