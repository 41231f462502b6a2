/*
 * Gives each component a stored GUID string, created when empty and regenerated on Awake or Reset
 * if another loaded instance holds the same value.
 */
using UnityEngine;

[ExecuteInEditMode ()]
public class UnityReferenceHelper : MonoBehaviour
{
	[SerializeField, HideInInspector]
	private string guid;

	public string GetGUID () {
		return this.guid;
	}

	public void Awake() {
		this.Reset ();
	}

	public void Reset () {
		if(guid == null || guid == string.Empty){
			guid = Pathfinding.Util.Guid.NewGuid().ToString ();
			Debug.Log ("Created new GUID - "+guid);
			return;
		}

		//Duplicates are not allowed
		foreach (var o in FindObjectsOfType (typeof(UnityReferenceHelper)) as UnityReferenceHelper[]) {
			// This instance is skipped because comparing it with itself would always match.
			if(o != this && guid == o.guid){
				guid = Pathfinding.Util.Guid.NewGuid().ToString ();
				Debug.Log ("Created new GUID - "+guid);
				break;
			}
		}
	}
}
