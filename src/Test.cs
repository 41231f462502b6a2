using UnityEngine;

public class Test : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// Only logs a message.
	/// </summary>
	public void Testee()
	{
		print("Test");
	}
}
