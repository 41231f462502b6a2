/*
 * Shows a 20 second countdown as mm:ss, centred at the top of the screen, once StartTimer is
 * called, and calls the given handler when it runs out.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

    public GUISkin Skin;

    private string textTime;

    private float endTime;
    private bool startTimer;

    private EndTimerHandler endMatchDelegate;

    public void StartTimer(EndTimerHandler endMatchDelegate)
    {
        this.endMatchDelegate = endMatchDelegate;
        startTimer = true;
        endTime = Time.time + 20;
    }

    void OnGUI()
    {
    	
        if (!startTimer)
            return;

        int boxWidth = 100;
        int boxHeight = 30;
        GUI.skin = Skin;
        
        

        float timer = endTime - Time.time;

        if (timer > 0)
        {
            int timeInMinutes = (int)(timer / 60);
            // With 75.4 seconds left this gives 1 minute and 15 seconds, shown as 01:15.
            int timeInSeconds = (int)(timer % 60);

	        textTime = string.Format("{0:00}:{1:00}", timeInMinutes, timeInSeconds);
	        
	        GUILayout.BeginArea(new Rect(Screen.width / 2 - boxWidth / 2, 20, boxWidth, boxHeight));
	        GUILayout.Label(textTime);
	        GUILayout.EndArea();
	        
        }
        else
        {
            // Clearing the flag before the call means the handler fires once per StartTimer.
            startTimer = false;
            if (endMatchDelegate != null)
                endMatchDelegate();
        }

    }
}
