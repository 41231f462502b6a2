/*
 * Shows a small network info window, toggled with the N key, with outbound and inbound traffic in
 * kilobits per second and whether this client is host.
 */
using UnityEngine;
using System;

public class NetworkDebug : MonoBehaviour 
{
	
	private bool Show = false;
	// Use this for initialization
	void Start () 
	{
		
	
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.N))
		{
			Show =!Show;
		}
	}
	void OnGUI()
	{
    	if(Show)
    	{
    		
			GUI.Window(2, new Rect(0,0,200,200), DebugWindow, "Network Info (N)");
		}
    }
    void DebugWindow(int id)
    {
    	if (Network.Badumna != null)
    	{
			GUILayout.Label("OutboundBytesPerSecond: " + BytesToKilobits( Network.Badumna.OutboundBytesPerSecond));
			GUILayout.Label("InboundBytesPerSecond: " + BytesToKilobits( Network.Badumna.InboundBytesPerSecond));			
			GUILayout.Label("Is Host: " + GameManager.IsHost);
			
		}
		
    
    }
    float BytesToKilobits(double bytes)
    {
		// Multiplying bytes by 8/1024 gives kilobits, rounded to one decimal; 1000 bytes gives
		// 7.8.
		return (float) Math.Round(0.0078125 * bytes, 1);
	
    }
}
