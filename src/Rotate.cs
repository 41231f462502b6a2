/*
 * Spins its object about its local X and Z axes at fixed degrees per second.
 */
using UnityEngine;


public class Rotate : MonoBehaviour
{
	public float rotateSpeedX = 16.0f;
	public float rotateSpeedY = 35.5f;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		transform.Rotate(rotateSpeedX * Time.deltaTime, 0, rotateSpeedY * Time.deltaTime, Space.Self);
	}
}
