/*
 * Keeps the last-awakened instance in a static field so SetMaterial can change its renderer's
 * material.
 */
using UnityEngine;


public class CrossHair : MonoBehaviour
{
	protected static CrossHair crossHair;
	
	protected void Awake()
	{
		crossHair = this;
	}
	
	public static void SetMaterial(Material mat)
	{
		crossHair.renderer.material = mat;
	}
}
