/*
 * Forces the cursor to be visible and unlocked at start and every frame.
 */
using UnityEngine;


public class ShowMouse : MonoBehaviour
{
	void Start()
	{
		Screen.showCursor = true;
	}
	
	void Update()
	{
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
}
