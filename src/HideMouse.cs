/*
 * Hides the system cursor once at start; Update does nothing.
 */
using UnityEngine;

public class HideMouse : MonoBehaviour {

	void Start () {
        Screen.showCursor = false;
	}
	
	void Update () {
	
	}
}
